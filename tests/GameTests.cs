/*
 * Drives Game only through its text commands and checks the printed screen together with
 * Gamedeploy's static values. PlayerPrefs keeps its file under a relative name, so switching each
 * test to its own empty temporary folder starts it from a blank save. Launch imitates a restart on
 * that same folder: it clears the engine and the cached prefs, restores Gamedeploy's start values
 * and builds a new scene. SaveQuitTime rewrites the stored quit time to fake time spent away
 * before the next Launch.
 */
using System;
using System.IO;
using System.Linq;
using Meldedex;
using UnityEngine;
using Xunit;

// The game keeps its state in statics, as Unity scripts do, so one game runs at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Meldedex.Tests
{
    /// <summary>
    /// Each test plays the host's scene through its commands, on a fresh save in a folder of its own.
    /// </summary>
    public class GameTests
    {
        /// <summary>
        /// Collects everything Game prints; Show clears it first so that each call returns a single
        /// screen.
        /// </summary>
        private readonly StringWriter m_Out = new StringWriter();

        public GameTests()
        {
            // xunit makes a new instance for each test, so each test gets a fresh folder and a
            // blank PlayerPrefs file.
            Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
        }

        /// <summary>
        /// Starts the program anew on the save in the current folder.
        /// </summary>
        private Game Launch()
        {
            // Drops behaviours, coroutines, the clock and the cached prefs, so the next read loads
            // the file again.
            Engine.Reset();
            // A new process would start from Gamedeploy's initial values.
            Gamedeploy.Prestige = 0;
            Gamedeploy.Silver = 100;
            Gamedeploy.Exp = 500;
            Gamedeploy.Resourceful = Gamedeploy.Character = Gamedeploy.Deyi = Gamedeploy.Knowledge = Gamedeploy.Popular = 20;
            // Building a Game runs StartScene and one frame, so the scripts have already loaded
            // the save when this returns.
            return new Game(m_Out);
        }

        private string[] Show(Game game)
        {
            m_Out.GetStringBuilder().Clear();
            game.Command("show");
            // The trailing newline leaves one empty last entry. Trimming removes Show's
            // indentation, so assertions compare bare "name: value" lines.
            return m_Out.ToString().Split(Environment.NewLine).Select(line => line.Trim()).ToArray();
        }

        private static void SaveQuitTime(TimeSpan ago)
        {
            // Written with DateTime's default ToString, as Synthesis.OnApplicationQuit does, so
            // the next launch reads it as a quit that long ago.
            PlayerPrefs.SetString("退出时间", (DateTime.Now - ago).ToString());
            PlayerPrefs.Save();
        }

        [Fact]
        public void FirstLaunchGreetsAndSavesAndRestartLoadsTheSave()
        {
            Game game = Launch();
            Assert.Contains("CloseFrist [button]", Show(game));
            game.Command("click CloseFrist");
            Assert.DoesNotContain("CloseFrist [button]", Show(game));
            // One study costs 100 experience, 500 down to 400, and the next launch must load that
            // from the save.
            game.Command("click Artofwar_btn");

            game = Launch();
            Assert.Equal(400, Gamedeploy.Exp);
            Assert.Equal(100, Gamedeploy.Silver);
            Assert.DoesNotContain("CloseFrist [button]", Show(game));
        }

        [Fact]
        public void TopBarShowsRankSilverAndExperience()
        {
            string[] screen = Show(Launch());
            Assert.Contains("PostText: 贵人", screen);
            Assert.Contains("SilverText: 100", screen);
            Assert.Contains("Exp: 500", screen);
        }

        [Fact]
        public void ExperienceTimerLocksButtonsAndPaysTheRanksAmountAfterTwentySeconds()
        {
            Game game = Launch();
            game.Command("click Pointsoldier_btn");
            game.Command("wait 19");
            string[] screen = Show(game);
            Assert.Contains("Pointsoldier_btn [button, locked]", screen);
            Assert.Contains("Sentiment_btn [button, locked]", screen);
            Assert.Contains("Training_btn [button, locked]", screen);
            Assert.Equal(500, Gamedeploy.Exp);

            // 19 s plus 1.5 s passes the 20 s mark. Experience goes from 500 to 600 at the first
            // rank, and the locked buttons open again.
            game.Command("wait 1.5");
            screen = Show(game);
            Assert.Contains("Exp: 600", screen);
            Assert.Contains("Pointsoldier_btn [button]", screen);
            Assert.Contains("Sentiment_btn [button]", screen);
            Assert.Contains("Training_btn [button]", screen);
            // No TimeingIamge line at all means its panel has been closed.
            Assert.DoesNotContain(screen, line => line.StartsWith("TimeingIamge"));
        }

        [Fact]
        public void StudyCostsExperienceAndRaisesItsArt()
        {
            Game game = Launch();
            game.Command("click Artofwar_btn");
            game.Command("click Etiquette_btn");
            game.Command("click Moral_btn");
            game.Command("click History_btn");
            // Four studies at 100 each take experience from 500 to 100, and each raises its own
            // attribute from 20 by 1 to 5.
            Assert.Equal(100, Gamedeploy.Exp);
            Assert.InRange(Gamedeploy.Resourceful, 21, 25);
            Assert.InRange(Gamedeploy.Character, 21, 25);
            Assert.InRange(Gamedeploy.Deyi, 21, 25);
            Assert.InRange(Gamedeploy.Knowledge, 21, 25);

            // With 99 experience, one below the cost, the click must change nothing.
            Gamedeploy.Exp = 99;
            int resourceful = Gamedeploy.Resourceful;
            game.Command("click Artofwar_btn");
            Assert.Equal(99, Gamedeploy.Exp);
            Assert.Equal(resourceful, Gamedeploy.Resourceful);
        }

        [Fact]
        public void PromotionNeedsAllFiveAttributesAndPaysThem()
        {
            Game game = Launch();
            Gamedeploy.Resourceful = Gamedeploy.Character = Gamedeploy.Deyi = Gamedeploy.Knowledge = 100;
            // Four attributes at 100 and one at 99 must not be enough.
            Gamedeploy.Popular = 99;
            game.Command("click Promotion_btn");
            Assert.Equal(0, Gamedeploy.Prestige);
            Assert.Equal(100, Gamedeploy.Resourceful);

            Gamedeploy.Popular = 100;
            game.Command("click Promotion_btn");
            string[] screen = Show(game);
            Assert.Contains("PostText: 妃嫔", screen);
            Assert.Contains("Artofwar_text: 艺值：300", screen);
            Assert.Contains("Etiquette_text: 艺值：300", screen);
            Assert.Contains("Moral_text: 艺值：300", screen);
            Assert.Contains("History_text: 艺值：300", screen);
            Assert.Equal(new[] { 0, 0, 0, 0, 0 }, new[] { Gamedeploy.Resourceful, Gamedeploy.Character, Gamedeploy.Deyi, Gamedeploy.Knowledge, Gamedeploy.Popular });

            // The last rank is not left.
            Gamedeploy.Prestige = 3;
            Gamedeploy.Resourceful = Gamedeploy.Character = Gamedeploy.Deyi = Gamedeploy.Knowledge = Gamedeploy.Popular = 1000;
            game.Command("click Promotion_btn");
            Assert.Equal(3, Gamedeploy.Prestige);
            Assert.Equal(1000, Gamedeploy.Popular);
        }

        [Fact]
        public void PromotionAndAttributePanelsShowTheirLinesAndClose()
        {
            Game game = Launch();
            game.Command("click Militaryorder_btn");
            string[] screen = Show(game);
            Assert.Contains("currenttext: 贵人", screen);
            Assert.Contains("nexttext: 妃嫔", screen);
            Assert.Contains("alltext0: 琴艺:20/100", screen);
            Assert.Contains("alltext4: 善心:20/100", screen);
            game.Command("click CloseMilitaryorder_btn");
            Assert.DoesNotContain("currenttext: 贵人", Show(game));

            game.Command("click Property_btn");
            screen = Show(game);
            Assert.Contains("post: 官阶：贵人", screen);
            Assert.Contains("m_AllText0: 琴艺:20", screen);
            Assert.Contains("m_AllText4: 善心:20", screen);
            game.Command("click CloseProperty_btn");
            Assert.DoesNotContain("post: 官阶：贵人", Show(game));
        }

        private static int ShownEvent(string[] screen)
        {
            // The index in Gamedeploy.m_stor of the story shown, or -1 when the text matches no
            // event. Single throws unless exactly one m_StoryText line is visible.
            return Gamedeploy.m_stor.IndexOf(screen.Single(line => line.StartsWith("m_StoryText:")).Substring("m_StoryText:".Length).Trim());
        }

        [Fact]
        public void StreetEventShowsAfterThirtySecondsOrKeyWAndChoicesPayOnlyWhatCanBePaid()
        {
            Game game = Launch();
            game.Command("click Sentiment_btn");
            // 29 s is before the 30 s mark; the panel is shown but its text matches no event.
            game.Command("wait 29");
            string[] screen = Show(game);
            Assert.DoesNotContain("Sentiment_btn [button]", screen);
            Assert.Equal(-1, ShownEvent(screen));
            game.Command("wait 1.5");
            int story = ShownEvent(Show(game));
            Assert.InRange(story, 0, 4);

            // Every event but the last costs more silver than the 100 there is.
            while (story == 4)
            {
                // Key W makes the panel pick an event again; the loop repeats until it picks one
                // of the first four.
                game.Command("key W");
                story = ShownEvent(Show(game));
            }
            Assert.Contains("m_SelectAText: " + Gamedeploy.m_select[story][0], Show(game));
            game.Command("click m_SelectA");
            // Choice A costs more than the 100 silver held, so nothing is paid and the back button
            // stays offered.
            Assert.Equal(100, Gamedeploy.Silver);
            Assert.Contains("m_Back_btn [button]", Show(game));

            Gamedeploy.Silver = 1000;
            game.Command("click m_SelectA");
            // With 1000 silver the costs are 500, 500, 500 or 200 for events 0 to 3. Events 0 and
            // 1 add 20 to Popular, 20 to 40, and event 3 adds 500 experience, 500 to 1000.
            Assert.Equal(1000 - new[] { 500, 500, 500, 200 }[story], Gamedeploy.Silver);
            Assert.Equal(story < 2 ? 40 : 20, Gamedeploy.Popular);
            Assert.Equal(story == 3 ? 1000 : 500, Gamedeploy.Exp);
            screen = Show(game);
            Assert.Contains("Sentiment_btn [button]", screen);
            Assert.DoesNotContain("m_Back_btn [button]", screen);
        }

        [Fact]
        public void MergeScreenMergesMovesSellsAndGoesBack()
        {
            Game game = Launch();
            game.Command("click Training_btn");
            Assert.DoesNotContain("Training_btn [button]", Show(game));
            // Two level-one items merge into a level-two item in slot2, leaving slot1 at zero.
            // Moving slot3's item into empty slot5 swaps the tags. Dropping slot4's level-one item
            // onto the level-two item changes nothing.
            game.Command("drag slot1 slot2");
            game.Command("drag slot3 slot5");
            game.Command("drag slot4 slot2");
            string[] screen = Show(game);
            Assert.Contains("slot1: zero", screen);
            Assert.Contains("slot2: two", screen);
            Assert.Contains("item2_text: Lv:2", screen);
            Assert.DoesNotContain("item1_text: Lv:1", screen);
            Assert.Contains("slot3: zero", screen);
            Assert.Contains("slot5: one", screen);
            Assert.Contains("slot4: one", screen);

            // Let go over empty space, the item stays where it was.
            game.Command("drag slot5");
            Assert.Contains("slot5: one", Show(game));

            // Selling a level-one item pays 5 silver here, 100 to 105, and empties the slot.
            game.Command("drag slot4 sell");
            Assert.Equal(105, Gamedeploy.Silver);
            Assert.Contains("slot4: zero", Show(game));

            game.Command("click CloseSynthesis_btn");
            screen = Show(game);
            Assert.Contains("Training_btn [button]", screen);
            // Closing hides the merge screen, so its slot lines are no longer printed.
            Assert.DoesNotContain("slot2: two", screen);
        }

        [Fact]
        public void TimeAwayPaysTheAwardReachedBeforePerWholeHour()
        {
            Game game = Launch();
            game.Command("click Training_btn");
            // The merge to level two raises the hourly award before quitting.
            game.Command("drag slot1 slot2");
            game.Command("quit");

            // Overwrites the quit time that quit just saved, as if the game had been closed two
            // hours ago.
            SaveQuitTime(TimeSpan.FromHours(2));
            Launch();
            // Two whole hours at an award of 10 add 20: 100 becomes 120.
            Assert.Equal(120, Gamedeploy.Silver);

            // Less than an hour pays once the rest of the hour has passed.
            SaveQuitTime(TimeSpan.FromMinutes(30));
            game = Launch();
            game.Command("wait 1790");
            Assert.Equal(120, Gamedeploy.Silver);
            game.Command("wait 20");
            // Thirty minutes away leaves 1800 s to the hour. Waiting 1790 s pays nothing, and 20 s
            // more passes the mark and pays 10, 120 to 130.
            Assert.Equal(130, Gamedeploy.Silver);

            // Entering the merge screen stops that countdown.
            SaveQuitTime(TimeSpan.FromMinutes(30));
            game = Launch();
            game.Command("click Training_btn");
            game.Command("wait 1810");
            Assert.Equal(130, Gamedeploy.Silver);

            // A day or more away pays for 24 hours.
            SaveQuitTime(TimeSpan.FromDays(3));
            Launch();
            // Three days counts as 24 hours at 10 each: 130 plus 240 gives 370.
            Assert.Equal(370, Gamedeploy.Silver);
        }

        [Fact]
        public void EventRecordsAreReadFromDeployJson()
        {
            Launch();
            for (int i = 0; i < Gamedeploy.m_stor.Count; i++)
            {
                // Each record read from the deploy file must match the event text and its
                // probability, compared as a string.
                Data data = ReadJson.Instance.GetTextdata(i);
                Assert.Equal(Gamedeploy.m_stor[i], data.m_Event);
                Assert.Equal(Gamedeploy.m_Probability[i].ToString(), data.Galv);
            }
        }
    }
}
