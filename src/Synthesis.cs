using System;
using UnityEngine;
using UnityEngine.UI;

namespace Meldedex
{
    /// <summary>
    /// Item levels as the words that PropDrag writes into the tags of items and slots.
    /// </summary>
    public enum m_LevelType
    {
        zero, one, two, three, four, five, six, seven, eight
    }
    /// <summary>
    /// Merge screen (巡训): keeps the hourly silver award and the time the game last quit. Sits on
    /// the always-active object, so OnApplicationQuit reaches it while the merge screen is closed.
    /// </summary>
    public class Synthesis : MonoBehaviour
    {
        public static Synthesis Instance;
        public GameObject m_SynthesisBG;
        public GameObject m_MainBG;
        public Button CloseSynthesis_btn;

        //每小时白银
        private int m_HourSilver;
        private void Awake()
        {
            Instance = this;
            // A new game pays level one's price.
            m_HourSilver = PlayerPrefs.GetInt("每小时白银", Gamedeploy.m_sellprice[0]);
        }
        void Start()
        {
            CloseSynthesis_btn.onClick.AddListener(CloseSynthesis);
        }
        void CloseSynthesis()
        {
            m_SynthesisBG.SetActive(false);
            m_MainBG.SetActive(true);
        }
        private void OnApplicationQuit()
        {
            PlayerPrefs.SetString("退出时间", DateTime.Now.ToString());
            PlayerPrefs.Save();
        }
        /// <summary>
        /// The time the game last quit, or string.Empty when none was saved.
        /// </summary>
        public string Read()
        {
            return PlayerPrefs.GetString("退出时间");
        }
        /// <summary>
        /// Raises the award to the price of the level a merge reached, never lowers it.
        /// </summary>
        public void ChageHourSilver(int level)
        {
            int price = Gamedeploy.m_sellprice[level - 1];
            if (price > m_HourSilver)
            {
                m_HourSilver = price;
                PlayerPrefs.SetInt("每小时白银", m_HourSilver);
                PlayerPrefs.Save();
            }
        }
        //一次奖励
        public void Addsilver()
        {
            Addsilver(m_HourSilver);
        }
        //离线的每个整小时一次奖励
        public void Addsilver(int hours, string str)
        {
            Addsilver(hours * m_HourSilver);
        }
        public void Addsilver(int silver)
        {
            Gamedeploy.Silver += silver;
            Gamedeploy.SaveData();
        }
    }
}
