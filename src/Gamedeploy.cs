/*
 * Keeps the game's stats, story event tables and rank tables in static fields that panels read and
 * write directly. Prestige indexes m_Post, and the rank name found there is the key into
 * m_TimerExp and m_Promotion. The event lists are parallel, so one index from GetRandmIndex picks
 * a story's text, its two choices, their rewards and their costs. SaveData and GetData copy the
 * eight integer stats to and from PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Meldedex
{
    /// <summary>
    /// Static game state shared by every panel; all fields are read and written directly, so any
    /// change must be followed by SaveData to survive a restart.
    /// </summary>
    public static class Gamedeploy
    {
        /// <summary>
        /// Index into m_Post, valid from 0 to 3.
        /// </summary>
        public static int Prestige = 0;               //官阶
        public static int Silver = 100;                 //白银
        public static int Exp = 500;                   //阅历
        public static float Countdown = 0f;           //阅历倒计时
        public static int Resourceful = 20;           //智谋
        public static int Character = 20;             //品行
        public static int Deyi = 20;                //德艺
        public static int Knowledge = 20;             //学识
        public static int Popular = 20;               //民心
        public static List<string> m_stor = new List<string>()
        {
            "病情肆虐，街道上出现了许多乞讨的人",
            "遇到旅行的过路人，钱财在旅途中被偷抢而去。",
            "算命先生拦住了你，想给你算上一卦，但是需要给他一点心意",
            "路边正有一个老人家在摆摊出售文房四宝，好奇心让你凑前一看",
            "乡绅子嗣在闹市中强取豪夺，正在轻薄一位女子。"

        };
        /// <summary>
        /// A draw of 1 to 100 is checked against running sums of m_Probability (20, 40, 50, 90,
        /// 100), and the first sum above the draw gives the index, so a draw of 45 returns 2. A
        /// draw of 100 passes every sum and returns 0.
        /// </summary>
        public static int GetRandmIndex()
        {
            int _draw = UnityEngine.Random.Range(1, 101);
            int _SectionCount = 0;
            for (int i = 0; i < m_Probability.Count; i++)
            {
                _SectionCount += m_Probability[i];
                if (_draw < _SectionCount)
                {
                    return i;
                }
            }
            return 0;
        }
        public static List<string[]> m_select = new List<string[]>()
        {
            new string[]{ "决心施粮", "感叹疾苦" },
            new string[] { "给予帮助", "下次小心" },
            new string[] { "算上一卦", "默然无视" },
            new string[] { "欣喜买下", "兴致乏乏" },
            new string[] { "主持公道", "视而不见" }
        };
        public static List<string[]> m_reward = new List<string[]>()
        {
            new string[]{ "民意+20", "民意+0" },
            new string[] { "民意+20", "民意+0" },
            new string[] { "阅历+0点", "民意+0" },
            new string[] { "阅历+500", "民意+0"  },
            new string[] { "民意+20","民意+0" }
        };
        /// <summary>
        /// Only entries that contain the silver key cost anything. Their digits become the amount,
        /// so the dash does not act as a sign.
        /// </summary>
        public static List<string[]> m_Consume = new List<string[]>()
        {
            new string[]{ "白银-500", "null" },
            new string[] { "白银-500", "null" },
            new string[] { "白银-500", "null" },
            new string[] { "白银-200", "null" },
            new string[] { "白银-0", "无" }
        };
        public static void SaveData()
        {
            PlayerPrefs.SetInt("官阶", Prestige);
            PlayerPrefs.SetInt("白银", Silver);
            PlayerPrefs.SetInt("阅历", Exp);
            PlayerPrefs.SetInt("智谋", Resourceful);
            PlayerPrefs.SetInt("品行", Character);
            PlayerPrefs.SetInt("德艺", Deyi);
            PlayerPrefs.SetInt("学识", Knowledge);
            PlayerPrefs.SetInt("民心", Popular);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// PlayerPrefs returns 0 for a missing key, so loading before the first SaveData would zero
        /// every stat.
        /// </summary>
        public static void GetData()
        {
            Prestige = PlayerPrefs.GetInt("官阶");
            Silver = PlayerPrefs.GetInt("白银");
            Exp = PlayerPrefs.GetInt("阅历");
            Resourceful = PlayerPrefs.GetInt("智谋");
            Character = PlayerPrefs.GetInt("品行");
            Deyi = PlayerPrefs.GetInt("德艺");
            Knowledge = PlayerPrefs.GetInt("学识");
            Popular = PlayerPrefs.GetInt("民心");
        }

        /// <summary>
        /// Read as m_sellprice[level - 1], so item levels 1 to 8 sell for 5 through 300.
        /// </summary>
        public static List<int> m_sellprice = new List<int>()
        {
            5,10,20,40,60,100,200,300
        };
        public static List<int> m_Probability = new List<int>()
        {
            20,20,10,40,10
        };

        public static List<string> m_Post = new List<string>()
        {
            "贵人","妃嫔","皇妃","皇后"
        };

        public static Dictionary<string, int> m_TimerExp = new Dictionary<string, int>()
        {
            {"贵人",100},{"妃嫔",200},
            {"皇妃",400},{"皇后",600}
        };

        /// <summary>
        /// Cost of leaving each rank, taken from all five stats at once. The top rank's 0 is only
        /// ever displayed.
        /// </summary>
        public static Dictionary<string, int> m_Promotion = new Dictionary<string, int>()
        {
            {"贵人",100},{"妃嫔",300},
            {"皇妃",500},{"皇后",0}
        };
    }
}
