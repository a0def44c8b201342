/*
 * Fills the rank panel each time it is enabled. It shows the current and next rank names, then
 * each of five stats against the cost of leaving the current rank, written as value/cost. The text
 * is not refreshed while the panel stays open.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Meldedex
{
    public class MilitaryPanple : MonoBehaviour
    {
        public Text currenttext;
        public Text nexttext;
        public Text[] alltext;
        // Start is called before the first frame update
        void Start()
        {

        }
        private void OnEnable()
        {
            // At or past the top rank, Prestige is clamped to the last index without saving, and
            // the next-rank label repeats the current one.
            if (Gamedeploy.Prestige < Gamedeploy.m_Post.Count-1)
            {
                currenttext.text = Gamedeploy.m_Post[Gamedeploy.Prestige];
                nexttext.text = Gamedeploy.m_Post[Gamedeploy.Prestige + 1];
            }
            else {
                Gamedeploy.Prestige = Gamedeploy.m_Post.Count - 1;
                currenttext.text = Gamedeploy.m_Post[Gamedeploy.Prestige];
                nexttext.text = Gamedeploy.m_Post[Gamedeploy.Prestige];
            }
            alltext[0].text = "琴艺:" + Gamedeploy.Resourceful + "/" + Gamedeploy.m_Promotion[Gamedeploy.m_Post[Gamedeploy.Prestige]];
            alltext[1].text = "棋术:" + Gamedeploy.Character + "/" + Gamedeploy.m_Promotion[Gamedeploy.m_Post[Gamedeploy.Prestige]];
            alltext[2].text = "知识:" + Gamedeploy.Deyi + "/" + Gamedeploy.m_Promotion[Gamedeploy.m_Post[Gamedeploy.Prestige]];
            alltext[3].text = "画技:" + Gamedeploy.Knowledge + "/" + Gamedeploy.m_Promotion[Gamedeploy.m_Post[Gamedeploy.Prestige]];
            alltext[4].text = "善心:" + Gamedeploy.Popular + "/" + Gamedeploy.m_Promotion[Gamedeploy.m_Post[Gamedeploy.Prestige]];
        }
        // Update is called once per frame
        void Update()
        {

        }
    }
}
