/*
 * Builds the whole scene in code, records every object it makes by name, and wires each serialized
 * field before Engine.StartScene sends the first Awake and OnEnable. Command then turns one text
 * line into an action. A click invokes a button's listeners, a key is queued for the next frame, a
 * drag calls PropDrag's three handlers directly, a wait advances game time, show prints the active
 * hierarchy, and quit ends the loop. Objects are reachable from commands only through the name
 * table, so commands can only name objects made here. Show prints only what the game's scripts
 * have left active.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Meldedex
{
    /// <summary>
    /// Does Unity's part: builds the scene in code, one object for each field the scripts expect and
    /// named after it, starts it once every field is set, then runs frames and plays commands.
    /// </summary>
    public class Game
    {
        /// <summary>
        /// Every object made by Make, keyed by its name. Names must be unique because
        /// Dictionary.Add throws on a duplicate key, and commands find objects only through these
        /// keys.
        /// </summary>
        private readonly Dictionary<string, GameObject> m_Objects = new Dictionary<string, GameObject>();
        /// <summary>
        /// The six merge slots in creation order. Drag uses this to tell a slot from the sell spot,
        /// and Show uses it to decide whose tag to print.
        /// </summary>
        private readonly List<GameObject> m_Slots = new List<GameObject>();
        /// <summary>
        /// Receives command feedback and show output; the tests pass a StringWriter and read it
        /// back.
        /// </summary>
        private readonly TextWriter m_Out;

        public Game(TextWriter output)
        {
            m_Out = output;
            // MainBg comes before ReadJson, whose Awake calls MainBg.Instance.ShowFristBG().
            MainBg main = Add<MainBg>("m_MainBG", null, true);
            // Panels and buttons of the main screen are made as its children, so deactivating
            // m_MainBG hides all of them through activeInHierarchy.
            Transform screen = main.transform;
            main.Pointsoldier_btn = Add<Button>("Pointsoldier_btn", screen, true);
            main.Militaryorder_btn = Add<Button>("Militaryorder_btn", screen, true);
            main.Property_btn = Add<Button>("Property_btn", screen, true);
            main.Artofwar_btn = Add<Button>("Artofwar_btn", screen, true);
            main.Artofwar_text = Add<Text>("Artofwar_text", screen, true);
            main.Etiquette_btn = Add<Button>("Etiquette_btn", screen, true);
            main.Etiquette_text = Add<Text>("Etiquette_text", screen, true);
            main.Moral_btn = Add<Button>("Moral_btn", screen, true);
            main.Moral_text = Add<Text>("Moral_text", screen, true);
            main.History_btn = Add<Button>("History_btn", screen, true);
            main.History_text = Add<Text>("History_text", screen, true);
            main.Sentiment_btn = Add<Button>("Sentiment_btn", screen, true);
            main.Training_btn = Add<Button>("Training_btn", screen, true);
            main.Promotion_btn = Add<Button>("Promotion_btn", screen, true);
            // Made inactive here; whether it is visible at start is left to the scripts' Awake,
            // OnEnable and Start.
            main.m_FristBG = Make("m_FristBG", screen, false);
            main.CloseFrist = Add<Button>("CloseFrist", main.m_FristBG.transform, true);
            main.Pointsoldier_BG = Make("Pointsoldier_BG", screen, false);
            main.TimeingIamge = Add<Image>("TimeingIamge", main.Pointsoldier_BG.transform, true);
            // The panel behaviour sits on an inactive object, so Engine.Sync sends it no Awake
            // until the panel is first shown.
            MilitaryPanple military = Add<MilitaryPanple>("Militaryorder_BG", screen, false);
            main.Militaryorder_BG = military.gameObject;
            military.currenttext = Add<Text>("currenttext", military.transform, true);
            military.nexttext = Add<Text>("nexttext", military.transform, true);
            // Five Text objects named alltext0 to alltext4, in array order.
            military.alltext = Texts("alltext", military.transform);
            main.CloseMilitaryorder_btn = Add<Button>("CloseMilitaryorder_btn", military.transform, true);
            PropPanle property = Add<PropPanle>("Property_BG", screen, false);
            main.Property_BG = property.gameObject;
            property.post = Add<Text>("post", property.transform, true);
            property.m_AllText = Texts("m_AllText", property.transform);
            main.CloseProperty_btn = Add<Button>("CloseProperty_btn", property.transform, true);

            // Beside the main screen, not inside it, since the main screen hides itself.
            Publicsentiment sentiment = Add<Publicsentiment>("Pubilcsentimentbg", null, false);
            main.Pubilcsentimentbg = sentiment.gameObject;
            sentiment.m_StoryText = Add<Text>("m_StoryText", sentiment.transform, true);
            sentiment.m_SelectA = Add<Button>("m_SelectA", sentiment.transform, true);
            sentiment.m_SelectAText = Add<Text>("m_SelectAText", sentiment.m_SelectA.transform, true);
            sentiment.m_SelectB = Add<Button>("m_SelectB", sentiment.transform, true);
            sentiment.m_SelectBText = Add<Text>("m_SelectBText", sentiment.m_SelectB.transform, true);
            sentiment.m_Bar = Add<Image>("m_Bar", sentiment.transform, true);
            sentiment.m_Back_btn = Add<Button>("m_Back_btn", sentiment.transform, true);
            sentiment.m_MainBG = main.gameObject;

            // The merge screen: four level-one items, two empty slots and the sell spot.
            main.m_SynthesisBG = Make("m_SynthesisBG", null, false);
            // Slots 1 to 4 are tagged one and each holds an item tagged one, with an Image and a
            // Lv:1 label. Slots 5 and 6 are tagged zero and start empty. Drag takes a slot's child
            // 0 as its item, so the item must be the slot's first child.
            for (int i = 1; i <= 6; i++)
            {
                GameObject slot = Make("slot" + i, main.m_SynthesisBG.transform, true);
                // The enum's ToString gives the level word, so the tags read "one" and "zero".
                slot.tag = i <= 4 ? m_LevelType.one.ToString() : m_LevelType.zero.ToString();
                m_Slots.Add(slot);
                if (i <= 4)
                {
                    PropDrag item = Add<PropDrag>("item" + i, slot.transform, true);
                    item.tag = m_LevelType.one.ToString();
                    item.gameObject.AddComponent<Image>();
                    Add<Text>("item" + i + "_text", item.transform, true).text = "Lv:1";
                }
            }
            // Tagged sell but kept out of m_Slots, so Drag hands this object itself to PropDrag as
            // the target.
            Make("sell", main.m_SynthesisBG.transform, true).tag = "sell";
            // Kept in a local because Synthesis does not exist yet; it is assigned to Synthesis
            // further down.
            Button closeSynthesis = Add<Button>("CloseSynthesis_btn", main.m_SynthesisBG.transform, true);

            PlayerInfo info = Add<PlayerInfo>("PlayerInfo", null, true);
            info.PostText = Add<Text>("PostText", info.transform, true);
            info.SilverText = Add<Text>("SilverText", info.transform, true);
            info.Exp = Add<Text>("Exp", info.transform, true);

            ReadJson readJson = Add<ReadJson>("GameManager", null, true);
            // Added to the same always-active object after ReadJson, so it is registered later and
            // receives its Awake after ReadJson's.
            Synthesis synthesis = readJson.gameObject.AddComponent<Synthesis>();
            readJson.m_synthesis = synthesis;
            readJson.m_BeginBG = Make("m_BeginBG", null, true);
            readJson.m_BeginBtn = Add<Button>("m_BeginBtn", readJson.m_BeginBG.transform, true);
            synthesis.m_SynthesisBG = main.m_SynthesisBG;
            synthesis.m_MainBG = main.gameObject;
            synthesis.CloseSynthesis_btn = closeSynthesis;

            // Only now, with every field assigned, do behaviours get Awake and OnEnable. The frame
            // after that sends Start and the first Update.
            Engine.StartScene();
            Engine.Frame();
        }

        /// <summary>
        /// Creates a named object under parent, or as a root when parent is null, sets its active
        /// state and records it. SetActive calls Engine.Sync, which does nothing before StartScene.
        /// </summary>
        GameObject Make(string name, Transform parent, bool active)
        {
            GameObject gameObject = new GameObject(name);
            gameObject.transform.SetParent(parent);
            gameObject.SetActive(active);
            m_Objects.Add(name, gameObject);
            return gameObject;
        }

        /// <summary>
        /// Make plus one component of type T, returning the component so its fields can be wired.
        /// </summary>
        T Add<T>(string name, Transform parent, bool active) where T : Component, new()
        {
            return Make(name, parent, active).AddComponent<T>();
        }

        Text[] Texts(string name, Transform parent)
        {
            Text[] texts = new Text[5];
            for (int i = 0; i < texts.Length; i++)
            {
                texts[i] = Add<Text>(name + i, parent, true);
            }
            return texts;
        }

        /// <summary>
        /// Plays one command; false once the game has quit. Each command but show and wait is
        /// followed by one frame.
        /// </summary>
        public bool Command(string line)
        {
            // Runs of spaces are dropped, so "click  X" works. A blank line gives no words and
            // falls into the empty-string case.
            string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
            switch (words.Length == 0 ? string.Empty : words[0])
            {
                case "click":
                    // For an unknown name, Find prints the name and returns null, which Click then
                    // ignores.
                    Click(Find(words, 1));
                    break;
                case "key":
                    if (words.Length > 1 && System.Enum.TryParse(words[1], out KeyCode key))
                    {
                        // Only queued: Input.NextFrame at the start of the frame run below marks
                        // it down, so GetKeyDown sees it during exactly that frame.
                        Engine.PressKey(key);
                    }
                    else
                    {
                        m_Out.WriteLine("unknown key: " + line);
                    }
                    break;
                case "drag":
                    // Without TO the item is let go over empty space, with nothing under the pointer.
                    GameObject to = words.Length == 2 ? null : Find(words, 2);
                    if (to != null || words.Length == 2)
                    {
                        Drag(Find(words, 1), to);
                    }
                    break;
                case "wait":
                    // Parsed with the invariant culture so "1.5" means one and a half seconds in
                    // any locale.
                    if (words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                    {
                        // Frames are 20 ms, so "wait 1.5" runs 75 frames and "wait 19" runs 950.
                        // No extra frame follows.
                        Engine.Run(seconds);
                    }
                    else
                    {
                        m_Out.WriteLine("wait takes seconds: " + line);
                    }
                    return true;
                case "show":
                    Show();
                    return true;
                case "quit":
                    // Sends OnApplicationQuit and saves PlayerPrefs; returning false ends
                    // Program's read loop.
                    Engine.Quit();
                    return false;
                case "":
                    return true;
                default:
                    m_Out.WriteLine("unknown command: " + line);
                    return true;
            }
            // Click, key, drag and a drag skipped for an unknown name each end with this frame, so
            // Start, Update and due coroutines react at once.
            Engine.Frame();
            return true;
        }

        /// <summary>
        /// Returns the object named by words[index]. Otherwise it prints the missing name, or
        /// "(none)" when the line is too short, and returns null.
        /// </summary>
        GameObject Find(string[] words, int index)
        {
            if (words.Length > index && m_Objects.TryGetValue(words[index], out GameObject found))
            {
                return found;
            }
            m_Out.WriteLine("unknown name: " + (words.Length > index ? words[index] : "(none)"));
            return null;
        }

        /// <summary>
        /// Listeners run only for a button that is active in the hierarchy and interactable, so a
        /// hidden or locked button does nothing. An object without a Button also reports that it
        /// cannot be clicked; a null target stays silent because Find already printed.
        /// </summary>
        void Click(GameObject target)
        {
            Button button = target?.GetComponent<Button>();
            if (button != null && button.gameObject.activeInHierarchy && button.interactable)
            {
                button.onClick.Invoke();
            }
            else if (target != null)
            {
                m_Out.WriteLine(target.name + " cannot be clicked now");
            }
        }

        /// <summary>
        /// Drags the item in the slot from onto what lies on top at to: the item in that slot if it
        /// holds one, else the slot or the sell spot, or nothing when to is null.
        /// </summary>
        void Drag(GameObject from, GameObject to)
        {
            if (from == null)
            {
                return;
            }
            // An emptied slot has no child, or only an inactive one, and is reported instead of
            // dragged.
            PropDrag item = from.transform.childCount > 0 ? from.transform.GetChild(0).GetComponent<PropDrag>() : null;
            if (item == null || !item.gameObject.activeInHierarchy)
            {
                m_Out.WriteLine(from.name + " holds no item to drag now");
                return;
            }
            PointerEventData eventData = new PointerEventData();
            // For "drag slot1 slot2", while slot2 holds item2, the target is item2. An empty slot,
            // the sell spot and null pass as they are, and m_Slots.Contains(null) is false.
            eventData.pointerEnter = m_Slots.Contains(to) && to.transform.childCount > 0 ? to.transform.GetChild(0).gameObject : to;
            // All three handlers run in one call with the same event data, so PropDrag sees a
            // whole drag before the next frame.
            item.OnBeginDrag(eventData);
            item.OnDrag(eventData);
            item.OnEndDrag(eventData);
        }

        /// <summary>
        /// Prints what the screen shows, object by object down the hierarchy: texts, image fills,
        /// buttons and the slots' tags.
        /// </summary>
        void Show()
        {
            // Roots are the objects made without a parent. Objects detached by Destroy also become
            // roots, but they are inactive and print nothing.
            foreach (GameObject gameObject in m_Objects.Values)
            {
                if (gameObject.transform.parent == null)
                {
                    Show(gameObject, string.Empty);
                }
            }
        }

        void Show(GameObject gameObject, string indent)
        {
            // An inactive object hides its whole subtree, the same rule activeInHierarchy applies.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            Text text = gameObject.GetComponent<Text>();
            Image image = gameObject.GetComponent<Image>();
            Button button = gameObject.GetComponent<Button>();
            if (text != null)
            {
                m_Out.WriteLine(indent + gameObject.name + ": " + text.text);
            }
            if (image != null)
            {
                // Printed to two decimals in the invariant culture, so an untouched Image shows
                // "fill 1.00" and half a fill shows "fill 0.50".
                m_Out.WriteLine(indent + gameObject.name + ": fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
            }
            if (button != null)
            {
                m_Out.WriteLine(indent + gameObject.name + (button.interactable ? " [button]" : " [button, locked]"));
            }
            if (m_Slots.Contains(gameObject))
            {
                // A slot prints its level word, such as "slot2: two" after a merge.
                m_Out.WriteLine(indent + gameObject.name + ": " + gameObject.tag);
            }
            for (int i = 0; i < gameObject.transform.childCount; i++)
            {
                // Each level adds two spaces; the tests trim them off.
                Show(gameObject.transform.GetChild(i).gameObject, indent + "  ");
            }
        }
    }
}
