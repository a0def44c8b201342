/*
 * Handles dragging an item between slots, where tags carry levels: a slot's tag names its item's
 * level, and zero means empty. Dropping on a slot with the same tag merges the pair one level up,
 * and dropping on a zero slot moves the item. Dropping on the sell target pays m_sellprice for its
 * level. Each drag phase raises a static event with the item's sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Meldedex
{
    public class PropDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public static PropDrag Instance;

        public delegate void ActiveImage(Sprite current);
        public static event ActiveImage onBeginDrag;
        public static event ActiveImage onDrag;
        public static event ActiveImage onEndDrag;
        

        private static Dictionary<string,int> d;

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

        }
        public void OnBeginDrag(PointerEventData eventData)
        {
            if (onBeginDrag != null)
            {
                onBeginDrag(this.GetComponent<Image>().sprite);
            }
        }


        public void OnDrag(PointerEventData eventData)
        {

            if (onDrag != null)
            {
                onDrag(this.GetComponent<Image>().sprite);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // pointerEnter is null when the drop lands on nothing; the item then stays where it was.
            GameObject target = eventData.pointerEnter;
            // A merge needs the target to share this item's tag and to sit in a slot with a
            // different name. The level is this item's slot tag plus one, so two level-two items
            // make level three. Past eight the drop is abandoned without raising onEndDrag.
            if (target != null && target.tag == this.transform.tag)
            {
                if (target.transform.parent.name != this.transform.parent.name)
                {
                    if (target.transform.GetChild(0) != null)
                    {
                        int level = ReturnLevel(this.transform.parent.tag) + 1;
                        if (level <= (int)m_LevelType.eight)
                        {
                            target.transform.GetChild(0).GetComponent<Text>().text = "Lv:" + level;
                            Synthesis.Instance.ChageHourSilver(level);
                        }
                        else return;
                    }
                    // The new level is written as an m_LevelType name and read back by
                    // ReturnLevel, so those names must match its cases. The source slot becomes
                    // zero and this item is destroyed.
                    m_LevelType m_level = (m_LevelType)(ReturnLevel(this.transform.parent.tag) + 1);
                    target.tag = m_level.ToString();
                    target.transform.parent.tag = m_level.ToString();
                    this.transform.parent.tag = m_LevelType.zero.ToString();
                    Destroy(this.gameObject);
                }
            }
            //交换位置
            if (target != null && target.tag == m_LevelType.zero.ToString())
            {
                // The source slot is tagged zero and the target slot takes over the old level tag.
                // Resetting local position and scale seats the item in its new slot.
                string str = this.transform.parent.tag;
                this.transform.parent.tag = m_LevelType.zero.ToString();
                this.transform.SetParent(target.transform);
                this.transform.localPosition = Vector3.zero;
                this.transform.localScale = Vector3.one;
                target.tag = str;
            }
            if (target != null && target.tag == "sell")
            {
                // The price is m_sellprice[level - 1], so a level 3 item sells for 20. It is paid
                // through Synthesis.Addsilver before the slot is freed.
                int level = ReturnLevel(this.transform.tag);
                Synthesis.Instance.Addsilver(Gamedeploy.m_sellprice[level - 1]);
                this.transform.parent.tag = m_LevelType.zero.ToString();
                Destroy(this.gameObject);
            }
            if (onEndDrag != null)
            {
                onEndDrag(this.GetComponent<Image>().sprite);
            }
        }
        /// <summary>
        /// Unknown tags give 100, which fails the merge bound of eight.
        /// </summary>
        public int ReturnLevel(string m_Tag) {
            switch (m_Tag)
            {
                case "zero":
                    return 0;
                case "one":
                    return 1;
                case "two":
                    return 2;
                case "three":
                    return 3;
                case "four":
                    return 4;
                case "five":
                    return 5;
                case "six":
                    return 6;
                case "seven":
                    return 7;
                case "eight":
                    return 8;
            }
            return 100;
        }
    }
}
