/*
 * Drives the main screen: Init wires each button, and most handlers either toggle a panel or
 * change Gamedeploy stats and save. The four study buttons spend Exp through RandomProp according
 * to the current rank and add the random gain to one stat. The promotion button trades stats for
 * the next rank, and the timed button runs a 20 second coroutine that pays Exp by rank. The
 * sentiment and synthesis buttons hide this object and open another panel; Publicsentiment.Close
 * turns it back on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Meldedex
{
    public class MainBg : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake. ReadJson.Awake calls ShowFristBG through it, so this Awake must run first.
        /// </summary>
        public static MainBg Instance;
        public GameObject m_FristBG;
        public Button CloseFrist;
        //兵队
        public Button Pointsoldier_btn;
        //兵符
        public Button Militaryorder_btn;  //兵符
        //资产
        public Button Property_btn;   //官资
        //兵法
        public Button Artofwar_btn;
        public Text Artofwar_text;
        //礼仪
        public Button Etiquette_btn;
        public Text Etiquette_text;
        //道德
        public Button Moral_btn;
        public Text Moral_text;
        //历史
        public Button History_btn;
        public Text History_text;
        //民情
        public Button Sentiment_btn;
        public GameObject Pubilcsentimentbg;
        //巡训-即合成
        public Button Training_btn;
        public GameObject m_SynthesisBG;
        //擢拔-即转职
        public Button Promotion_btn;

        public GameObject Pointsoldier_BG;
        public Image TimeingIamge;

        public GameObject Militaryorder_BG;
        public Button CloseMilitaryorder_btn;

        public GameObject Property_BG;
        public Button CloseProperty_btn;

        private void Awake()
        {
            Instance = this;
        }
        void Start()
        {

            Init();
        }
        /// <summary>
        /// Listeners are added once from Start, and calling Init again would add duplicate
        /// handlers.
        /// </summary>
        void Init()
        {
            Pointsoldier_btn.onClick.AddListener(ClickPointsoldier);

            Militaryorder_btn.onClick.AddListener(ClickMilitaryorder);
            CloseMilitaryorder_btn.onClick.AddListener(CloseMilitaryorder);

            Property_btn.onClick.AddListener(ClickProperty);
            CloseProperty_btn.onClick.AddListener(CloseProperty);

            Artofwar_btn.onClick.AddListener(ClickArtofwar);
            Etiquette_btn.onClick.AddListener(ClickEtiquette);
            Moral_btn.onClick.AddListener(ClickMoral);
            History_btn.onClick.AddListener(ClickHistory);

            Sentiment_btn.onClick.AddListener(ClickSentiment);
            Training_btn.onClick.AddListener(ClickTraining);
            Promotion_btn.onClick.AddListener(ClickPromotion);

           CloseFrist.onClick.AddListener(CloseFristBG);
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void ShowFristBG()
        {
            m_FristBG.SetActive(true);
        }
        void CloseFristBG()
        {
            m_FristBG.SetActive(false);
        }
        /// <summary>
        /// Sentiment and training are locked as well because both deactivate this object, which
        /// would stop the countdown coroutine before it pays out. The coroutine re-enables all
        /// three buttons. It is started by name so that StopCoroutine by name can end it.
        /// </summary>
        void ClickPointsoldier()
        {
            Pointsoldier_BG.SetActive(true);
            Pointsoldier_btn.interactable = false;
            Sentiment_btn.interactable = false;
            Training_btn.interactable = false;
            StartCoroutine("PointsoldierCoutDown");
        }
        void ClickMilitaryorder()
        {
            Militaryorder_BG.SetActive(true);
        }
        void CloseMilitaryorder()
        {
            Militaryorder_BG.SetActive(false);
        }
        void ClickProperty()
        {
            Property_BG.SetActive(true);
        }

        void CloseProperty()
        {
            Property_BG.SetActive(false);
        }

        //兵法
        void ClickArtofwar()
        {
            // When Exp is short, RandomProp returns 0 and spends nothing, so the stat stays the
            // same but is still saved.
            int gain = RandomProp(Gamedeploy.m_Post[Gamedeploy.Prestige]);
            Debug.Log("兵法" + gain);
            Gamedeploy.Resourceful += gain;
            Gamedeploy.SaveData();
        }
        //礼仪
        void ClickEtiquette()
        {
            int gain = RandomProp(Gamedeploy.m_Post[Gamedeploy.Prestige]);
            Gamedeploy.Character += gain;
            Gamedeploy.SaveData();
        }
        //道德
        void ClickMoral()
        {
            int gain = RandomProp(Gamedeploy.m_Post[Gamedeploy.Prestige]);
            Gamedeploy.Deyi += gain;
            Gamedeploy.SaveData();
        }
        //历史
        void ClickHistory()
        {
            int gain = RandomProp(Gamedeploy.m_Post[Gamedeploy.Prestige]);
            Gamedeploy.Knowledge += gain;
            Gamedeploy.SaveData();
        }
        //民情
        void ClickSentiment() {
            // Publicsentiment.OnEnable starts its timer when this panel appears, and its Close
            // turns this object back on.
            Pubilcsentimentbg.gameObject.SetActive(true);
            this.gameObject.SetActive(false);
        }
        //进入合成界面
        void ClickTraining() {
            m_SynthesisBG.SetActive(true);
            this.gameObject.SetActive(false);
            // Pauses the ReadJson silver timer; nothing in this class restarts it.
            ReadJson.Instance.StopTiming();
        } 
        //转职
        void ClickPromotion() {
            // The cost is read for the current rank before the check. For example, rank 0 needs
            // 100 in each of the five stats, and on success each stat drops by 100 and Prestige
            // becomes 1. The rank bound keeps Prestige inside m_Post, and saving happens even when
            // the promotion fails.
            int cost = Gamedeploy.m_Promotion[Gamedeploy.m_Post[Gamedeploy.Prestige]];
            if (Gamedeploy.Prestige < Gamedeploy.m_Post.Count - 1 && Gamedeploy.Resourceful >= cost && Gamedeploy.Character >= cost && Gamedeploy.Deyi >= cost && Gamedeploy.Knowledge >= cost && Gamedeploy.Popular >= cost)
            {
                Gamedeploy.Prestige += 1;
                Gamedeploy.Resourceful -= cost;
                Gamedeploy.Character -= cost;
                Gamedeploy.Deyi -= cost;
                Gamedeploy.Knowledge -= cost;  
                Gamedeploy.Popular -= cost;
                ShowPromotion();
            }
            Gamedeploy.SaveData();
        }
        void ShowPromotion() {
            // Runs after Prestige has gone up, so the labels show the new rank's cost, for example
            // 300 after leaving rank 0.
            int cost = Gamedeploy.m_Promotion[Gamedeploy.m_Post[Gamedeploy.Prestige]];
            string str = "艺值：" + cost;
            Artofwar_text.text = str;
            Etiquette_text.text = str;
            Moral_text.text = str;
            History_text.text = str;
        }
        //倒计时
        IEnumerator PointsoldierCoutDown()
        {
            // The fill starts from Gamedeploy.Countdown while time advances 0.1 s per step toward
            // 20 s, so a start at 0 takes about 200 steps. The fill is the elapsed time divided by
            // 20.
            TimeingIamge.fillAmount = Gamedeploy.Countdown;
            float currenttime = Gamedeploy.Countdown;
            while (true)
            {
                if (currenttime < 20f)
                {
                    yield return new WaitForSeconds(0.1f);
                    currenttime += 0.1f;
                    TimeingIamge.fillAmount = (currenttime) / 20f;
                }
                else
                {
                    // Pays m_TimerExp for the current rank (100 Exp at rank 0), then closes the
                    // panel, unlocks the buttons and saves.
                    Gamedeploy.Exp += Gamedeploy.m_TimerExp[Gamedeploy.m_Post[Gamedeploy.Prestige]];
                    Pointsoldier_BG.SetActive(false);
                    Pointsoldier_btn.interactable = true;
                    Sentiment_btn.interactable = true;
                    Training_btn.interactable = true;
                    Gamedeploy.SaveData();
                    StopCoroutine("PointsoldierCoutDown");
                    yield break;
                }
            }
        }
        /// <summary>
        /// Looks up the rank name. If Exp covers that rank's price (100, 500, 1000 or 2000), it
        /// deducts the price, saves and returns a roll from Random.Range, whose upper bound is
        /// exclusive, so rank 0 gives 1 to 5 and the top rank gives 20 to 30. Short Exp or an
        /// unknown name returns 0 without spending.
        /// </summary>
        int RandomProp(string name) {
            int gain = 0;
            switch (name)
            {
                case "贵人":
                    if (Gamedeploy.Exp >= 100)
                    {
                        gain = Random.Range(1, 6);
                        Gamedeploy.Exp -= 100;
                        Gamedeploy.SaveData();
                        return gain;
                    }
                    else {
                        return gain;
                    }
                case "妃嫔":
                    if (Gamedeploy.Exp >= 500)
                    {
                        gain = Random.Range(5, 11);
                        Gamedeploy.Exp -= 500;
                        Gamedeploy.SaveData();
                        return gain;
                    }
                    else {
                        return gain;
                    }
                case "皇妃":
                    if (Gamedeploy.Exp >= 1000)
                    {
                        gain = Random.Range(15, 21);
                        Gamedeploy.Exp -= 1000;
                        Gamedeploy.SaveData();
                        return gain;
                    }
                    else {
                        return gain;
                    }
                case "皇后":
                    if (Gamedeploy.Exp >= 2000)
                    {
                        gain = Random.Range(20, 31);
                        Gamedeploy.Exp -= 2000;
                        Gamedeploy.SaveData();
                        return gain;
                    }
                    else {
                        return gain;
                    }
                default:
                    return gain;
            }
        }

    }
}
