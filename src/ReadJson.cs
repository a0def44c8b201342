/*
 * On load it either saves the first-run defaults or restores the saved stats, then works out how
 * long the game was away from a time string held by Synthesis. Whole hours away are paid at once,
 * while less than an hour starts a coroutine that pays one round of silver when the rest of the
 * hour runs out. It also reads deploy.json into Data records by position and offers the same
 * weighted index draw as Gamedeploy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Meldedex
{
    [Serializable]
    public class Data
    {
        public string m_Event;
        public List<string> m_Select = new List<string>();
        public List<string> m_Rewad = new List<string>();
        public List<string> m_Consume = new List<string>();
        public string Galv;
    }
    [Serializable]
    public class Root
    {
        public List<Data> m_Alldata = new List<Data>();
    }
    public class ReadJson : MonoBehaviour
    {
        public static ReadJson Instance;


        [SerializeField]
        private TextAsset textJson;
        [SerializeField]
        private Root m_root;

        private List<Data> m_Alldata;
        private string Path;
        private float AllOutTime;
        private TimeSpan OutLineTotal;
        public Synthesis m_synthesis;
        public GameObject m_BeginBG;
        public Button m_BeginBtn;
        int IsFrist;
        private void Awake()
        {
            Instance = this;
            // A missing first-run key reads as 0. In that case the flag is set, the intro is shown
            // through MainBg.Instance and the Gamedeploy defaults are saved; later runs load the
            // saved stats instead.
            if (PlayerPrefs.GetInt("第一次") == 0)
            {
                IsFrist = 1;
                PlayerPrefs.SetInt("第一次", IsFrist);
                MainBg.Instance.ShowFristBG();
                Gamedeploy.SaveData();
            }
            else { 
            Gamedeploy.GetData();
            }
        }
        // Start is called before the first frame update
        void Start()
        {
            m_BeginBtn.onClick.AddListener(CloseBeginBG);
            if (m_synthesis.Read() == string.Empty)
            {
                Debug.Log(null);
            }
            else {
                DateTime outtime = DateTime.Parse(m_synthesis.Read());
                OutLineTotal = DateTime.Now - outtime;     //计算时间差值
                AllOutTime = GetFloatOuttime(OutLineTotal);
                // For example, 2.5 hours away is 9000 s, paid as 2 whole hours, while 20 minutes
                // away is 1200 s and leaves a 2400 s timer. Exactly 3600 s starts a zero timer
                // that pays on its first step.
                if (AllOutTime > 3600)
                {
                    float hours = AllOutTime / 3600f;
                    int wholeHours = (int)Math.Floor(hours);
                    m_synthesis.Addsilver(wholeHours,"1");

                }
                else
                {
                    float timeLeft = 3600f - AllOutTime;
                    StartTiming(timeLeft);
                }
            }                
            // Last, so a missing or broken deploy.json cannot cut the rest of Start short.
            Read();
        }
        void CloseBeginBG()
        {
            m_BeginBG.SetActive(false);
        }
        /// <summary>
        /// A day or more is capped at 86400 s; otherwise hours, minutes and seconds are summed and
        /// milliseconds are dropped. A clock set back gives negative parts, so the total is
        /// negative and the timer runs longer than an hour.
        /// </summary>
        public float GetFloatOuttime(TimeSpan Ts)      //时间差值
        {
            float seconds = 0;
            if (Ts.Days >= 1)
            {
                seconds = 3600f * 24f;
            }
            else if (Ts.Days < 1)
            {
                Debug.Log("时间差值=" + Ts);
                seconds = Ts.Hours * 3600 + Ts.Minutes * 60 + Ts.Seconds;
            }
            return seconds;
        }

        /// <summary>
        /// Started by name so that StopTiming, which MainBg also calls, can stop it by name.
        /// </summary>
        public void StartTiming(float time)
        {
            StartCoroutine("Getsilver", time);
        }
        public void StopTiming()
        {
            StopCoroutine("Getsilver");
        }

        IEnumerator Getsilver(float time)
        {
            while (true)
            {
                // Counts down in whole seconds, so a time of 2.5 pays after three steps. It pays
                // Addsilver once and does not restart.
                if (time > 0)
                {
                    yield return new WaitForSeconds(1f);
                    time--;
                }
                else
                {
                    m_synthesis.Addsilver();
                    StopTiming();
                    yield break;
                }
            }
        }
        // Update is called once per frame
        void Update()
        {

        }
        void Read()
        {
            using StreamReader sr = new StreamReader(Application.dataPath + "/Resources/deploy.json");
            // Each entry is read by position as event, one choice, one reward, one cost and Galv,
            // so every entry needs at least five values. The reader is closed when Read returns.
            string str = sr.ReadToEnd();
            JsonData jsonData = JsonMapper.ToObject(str);
            Debug.Log(jsonData.Count);
            m_Alldata = new List<Data>();
            for (int i = 0; i < jsonData.Count; i++)
            {
                Data m_newdata = new Data();
                m_newdata.m_Event = jsonData[i][0].ToString();
                m_newdata.m_Select.Add(jsonData[i][1].ToString());
                m_newdata.m_Rewad.Add(jsonData[i][2].ToString());
                m_newdata.m_Consume.Add(jsonData[i][3].ToString());
                m_newdata.Galv = jsonData[i][4].ToString();
                m_Alldata.Add(m_newdata);

            }
        }
        public int GetRandmIndex()
        {
            int _draw = UnityEngine.Random.Range(1, 101);
            int _SectionCount = 0;
            for (int i = 0; i < Gamedeploy.m_Probability.Count; i++)
            {
                _SectionCount += Gamedeploy.m_Probability[i];
                if (_draw < _SectionCount)
                {
                    return i;
                }
            }
            return 0;
        }
        /// <summary>
        /// Valid only after Read has run in Start, and only for indices below the loaded count.
        /// </summary>
        public Data GetTextdata(int Index)
        {
            return m_Alldata[Index];
        }
    }
}
