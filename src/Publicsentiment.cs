/*
 * Runs the timed story event. Enabling the panel starts a 30 second bar, after which a weighted
 * story index is drawn and its text and two choices are shown. A choice first pays its silver cost
 * through Consume, then DealwithReward adds Exp or popularity, and Close hides the panel and
 * restores the main screen. StoryIndex, ClickIndex and IsClick carry state from SetText to the
 * click handlers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;


namespace Meldedex
{
    public class Publicsentiment : MonoBehaviour
    {
        public static Publicsentiment Instance;
        public Text m_StoryText;                 //故事内容
        public Button m_SelectA;                 //A按钮
        public Text m_SelectAText;               //A内容
        public Button m_SelectB;                 //B按钮
        public Text m_SelectBText;               //B内容
        public Image m_Bar;                      //进度条
        public float m_Percentage;               //进度条初值
        public Button m_Back_btn;              //将军令返回键

        public GameObject m_MainBG;

        private int StoryIndex;
        private int ClickIndex = -1;
        private Data m_data;

        /// <summary>
        /// Stays false until SetText has filled in the choices, so clicks during the countdown do
        /// nothing.
        /// </summary>
        bool IsClick;
        private void Awake()
        {
            m_Percentage = 0f;
            m_Bar.fillAmount = m_Percentage;
            Instance = this;
        }
        // Start is called before the first frame update
        void Start()
        {
            IsClick = false;
            Init();
        }
        void Init()
        {
            m_Back_btn.onClick.AddListener(Close);
            m_SelectA.onClick.AddListener(ClickA);
            m_SelectB.onClick.AddListener(ClickB);
        }
        // Update is called once per frame
        void Update()
        {
            // Pressing W shows a story at once without waiting for the bar.
            if (Input.GetKeyDown(KeyCode.W))
            {
                StoryIndex = Gamedeploy.GetRandmIndex();
                SetText(StoryIndex);
            }
        }
        private void OnEnable()
        {
            StartCoroutine("CountDown");
        }
        IEnumerator CountDown()
        {
            float m_Time = 0f;
            while (true)
            {
                yield return new WaitForSeconds(0.1f);
                // Each 0.1 s step adds 0.1 to the bar's time, so the bar fills over about 300
                // steps. After that the story is drawn once and the coroutine ends.
                if (m_Time < 30f)
                {
                    m_Time += 0.1f;
                    m_Percentage = m_Time / 30f;
                    m_Bar.fillAmount = m_Percentage;
                }
                else
                {
                    StoryIndex = Gamedeploy.GetRandmIndex();
                    Debug.Log(StoryIndex);
                    SetText(StoryIndex);
                    yield break;
                }
            }
        }
        void SetText(int StoryIndex)
        {
            m_StoryText.text = Gamedeploy.m_stor[StoryIndex];
            m_SelectAText.text = Gamedeploy.m_select[StoryIndex][0];
            m_SelectBText.text = Gamedeploy.m_select[StoryIndex][1];
            IsClick = true;
        }
        void ClickA()
        {
            if (IsClick)
            {
                ClickIndex = 0;
                // When silver is short, Consume returns false and the panel stays open, so the
                // other choice can still be taken.
                if (Consume())
                {
                    DealwithReward();
                    Close();
                }
            }
        }
        void ClickB()
        {
            if (IsClick)
            {
                ClickIndex = 1;
                if (Consume())
                {
                    DealwithReward();
                    Close();
                }
            }

        }
        void DealwithReward()
        {
            // Digits are pulled from the reward text, so story 3's first choice adds 500 Exp and a
            // +0 entry adds nothing. The two key checks are independent of each other.
            string m_reward = Gamedeploy.m_reward[StoryIndex][ClickIndex];
            if (m_reward.Contains("民意"))
            {
                int amount = GetNum(m_reward);
                Gamedeploy.Popular += amount;
                Debug.Log("民意:" + Gamedeploy.Popular);
                Gamedeploy.SaveData();
            }
            if (m_reward.Contains("阅历"))
            {
                int amount = GetNum(m_reward);
                Gamedeploy.Exp += amount;
                Debug.Log("阅历" + amount);
                Gamedeploy.SaveData();
            }
            Debug.Log("获取：" + Gamedeploy.m_reward[StoryIndex][ClickIndex]);
        }
        bool Consume()
        {
            // Story 3's first choice costs 200 silver. The spend is refused only when silver is
            // below the cost, so an exact balance is enough.
            string m_compare = Gamedeploy.m_Consume[StoryIndex][ClickIndex];

            if (m_compare.Contains("白银"))
            {
                int cost = GetNum(m_compare);
                if (Gamedeploy.Silver < cost)
                {
                    return false;
                }
                else
                {
                    Gamedeploy.Silver -= cost;
                    Debug.Log("白银:" + Gamedeploy.Silver);
                    Gamedeploy.SaveData();
                    return true;
                }
            }
            return true;
        }
        int GetNum(string m_str)
        {
            // Every non-digit is removed, so signs are dropped and +20 gives 20. Text with no
            // digits parses to 0.
            string str = Regex.Replace(m_str, @"[^0-9]+", string.Empty);
            int num = 0;
            int.TryParse(str, out num);
           return num;
        }
        void Close()
        {
            // Resets the bar, the texts and IsClick so the next OnEnable starts a fresh 30 second
            // wait.
            StopCoroutine("CountDown");
            this.gameObject.SetActive(false);
            m_Percentage = 0f;
            m_Bar.fillAmount = m_Percentage;
            m_StoryText.text = string.Empty;
            m_SelectAText.text = string.Empty;
            m_SelectBText.text = string.Empty;
            m_MainBG.SetActive(true);
            IsClick = false;
        }
    }
}
