/*
 * Shows the current rank name and five stat values from Gamedeploy each time the panel is enabled.
 * The text stays fixed while the panel is open.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Meldedex
{
    public class PropPanle : MonoBehaviour
    {
        public Text post;
        public Text[] m_AllText;
        // Start is called before the first frame update
        void Start()
        {

        }

        void OnEnable()
        {
            post.text = "官阶：" +Gamedeploy.m_Post[ Gamedeploy.Prestige];
            m_AllText[0].text = "琴艺:" + Gamedeploy.Resourceful;
            m_AllText[1].text = "棋术:" + Gamedeploy.Character;
            m_AllText[2].text = "知识:" + Gamedeploy.Deyi;
            m_AllText[3].text = "画技:" + Gamedeploy.Knowledge;
            m_AllText[4].text = "善心:" + Gamedeploy.Popular;
        }
        void Update()
        {

        }
    }
}
