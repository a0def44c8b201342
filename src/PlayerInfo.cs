using UnityEngine;
using UnityEngine.UI;

namespace Meldedex
{
    /// <summary>
    /// Top bar; refreshed every frame from the shared state.
    /// </summary>
    public class PlayerInfo : MonoBehaviour
    {
        public static PlayerInfo Instance;
        public Text PostText;
        public Text SilverText;
        public Text Exp;
        private void Awake()
        {
            Instance = this;
        }
        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            Change();
        }
        public void Change() {
            // Throws if Prestige is outside the m_Post range.
            PostText.text = Gamedeploy.m_Post[Gamedeploy.Prestige];
            SilverText.text = Gamedeploy.Silver.ToString();
            Exp.text = Gamedeploy.Exp.ToString();
        }
    }
}
