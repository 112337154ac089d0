/*
 * These tests drive the whole game through TestGame's helpers. StartCity hides leftover screens,
 * optionally wipes PlayerPrefs, adds MainGameProp and steps frames until UIMain shows. Each test
 * then clicks by child path, reads Text components, and checks the Save singleton. All game state
 * is static, so each test first calls StartCity or pairs PlayerPrefs.DeleteAll with
 * Save.StartRead. Values written through Save's setters are checked again after a later StartRead
 * reads them back from prefs.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.PlayerLoop;
using Xunit;
using static Tests.TestGame;

namespace Tests
{
    /// <summary>
    /// The start: MainGameProp shows UILogin, which leads to UIMain; UIMain's stage choice; the
    /// save's rules.
    /// </summary>
    public class StartTests
    {
        /// <summary>
        /// Reads one child's text from each of the four stage slots ground/1 to ground/4, in that
        /// order, so index 0 is stage 1.
        /// </summary>
        static string[] StageTexts(UIMain _main, string _child) =>
            Enumerable.Range(1, 4).Select(i => TextAt(_main, "ChangeTab/ground/" + i + "/" + _child)).ToArray();

        [Fact]
        public void TheLoginBarFillsAndLeadsToTheCityMenuWithTheStagesAndTheGold()
        {
            // A new player sees the first-login markers.
            UIMain main = StartCity();
            Assert.True(main.Find("gameBtu/talentUpgradeBtu/Image").gameObject.activeSelf);
            Save.SetGold(700);

            // The game started again as the host does: the scene root with MainGameProp.
            foreach (UIBase ui in UIManager.ShownList.ToArray())
            {
                // Iterating over a ToArray copy lets each Hide change ShownList without disturbing
                // the loop.
                ui.Hide();
            }
            FrameDriver.Reset();
            // This is StartCity's restart, but without wiping prefs or setting the start scene.
            new GameObject("Main").AddComponent<MainGameProp>();
            FrameDriver.Step();
            UILogin login = Shown<UILogin>();
            Assert.NotNull(login);
            Assert.Null(Shown<UIMain>());
            // The login bar is read right after the first frame shows UILogin, so its later
            // movement can be compared with this starting x.
            RectTransform bar = login.GetComponent<RectTransform>("mask/amout");
            float start = bar.anchoredPosition.x;
            FrameDriver.Step();
            Assert.True(bar.anchoredPosition.x > start);
            Assert.Null(Shown<UIMain>());

            // The bar gets at most 100 more frames to finish; once UIMain shows, the bar is back
            // at x 0 and UILogin is hidden.
            StepUntil(() => Shown<UIMain>() != null, 100);
            Assert.Equal(0f, bar.anchoredPosition.x);
            Assert.Null(Shown<UILogin>());
            main = Shown<UIMain>();
            // The stage labels must equal MapName's member names in declaration order, so
            // reordering that enum changes what this expects.
            Assert.Equal(Enum.GetNames(typeof(MapName)), StageTexts(main, "Button/Text"));
            Assert.Equal("700", TextAt(main, "moneyBtu/Text"));
            Assert.False(main.Find("gameBtu/talentUpgradeBtu/Image").gameObject.activeSelf);
        }

        [Fact]
        public void ALockedStageSaysHowToUnlockItAndAnOpenOneIsChosenWithItsReward()
        {
            UIMain main = StartCity();
            Click(main, "gameBtu/changeTab/Btu");
            Assert.True(main.Find("ChangeTab").gameObject.activeSelf);
            Assert.False(main.Find("gameBtu").gameObject.activeSelf);
            Assert.Equal(new[] { "完成度 0%", "通过乱蓬蓬解锁", "通过黑呼呼解锁", "通过哇呜呜解锁" }, StageTexts(main, "explainT"));
            Assert.True(main.Find("ChangeTab/ground/2/shade").gameObject.activeSelf);
            // Stage 2 is still shaded here, so the click leaves MapTable at 1 and keeps the tab
            // open.
            Click(main, "ChangeTab/ground/2/Button");
            Assert.Equal(1, Save.MapTable);
            Assert.True(main.Find("ChangeTab").gameObject.activeSelf);

            // Stage 1 cleared with its reward taken, stage 2 under way.
            Save.SetMapUnlock(0, 100);
            Save.SetMapAward(0);
            Save.SetMapUnlock(1, 30);
            // StartCity(false) keeps the prefs written above, so the city is built from them.
            main = StartCity(false);
            Assert.Equal("已解锁", TextAt(main, "gameBtu/changeTab/award/Text/Text"));
            Click(main, "gameBtu/changeTab/Btu");
            Assert.Equal(new[] { "奖励已领取", "完成度 30%", "通过黑呼呼解锁", "通过哇呜呜解锁" }, StageTexts(main, "explainT"));
            Assert.False(main.Find("ChangeTab/ground/2/shade").gameObject.activeSelf);
            Click(main, "ChangeTab/ground/2/Button");
            // MapTable counts from 1, while MapUnlock index 1 is stage 2.
            Assert.Equal(2, Save.MapTable);
            Assert.False(main.Find("ChangeTab").gameObject.activeSelf);
            Assert.True(main.Find("gameBtu").gameObject.activeSelf);
            Assert.Equal("500金币", TextAt(main, "gameBtu/changeTab/award/Text"));
            Assert.Equal("通过奖励", TextAt(main, "gameBtu/changeTab/award/Text/Text"));
        }

        [Fact]
        public void ASavedGameIsReadBackAndDeleteAllGivesANewPlayer()
        {
            PlayerPrefs.DeleteAll();
            Save.StartRead();
            Assert.True(Save.IsFirst);
            Save.SetGold(300);
            Save.SetRoleID(2);
            Save.SetMapUnlock(1, 40);
            Save.SetDowerList(2, 0);
            Save.SetAtkFunction(AtkFunction.hpMin);

            // The second StartRead reads back the values just written, so IsFirst is now false.
            Save.StartRead();
            Assert.False(Save.IsFirst);
            Assert.Equal(300, Save.Gold);
            Assert.Equal(2, Save.RoleID);
            Assert.Equal(40, Save.MapUnlock[1]);
            Assert.Equal(2, Save.DowerList[0]);
            Assert.Equal(AtkFunction.hpMin, Save.AtkFunction);

            // A new player: stage 1 open, hero 1, no gold; one entry per stage, talent and statue.
            PlayerPrefs.DeleteAll();
            Save.StartRead();
            Assert.True(Save.IsFirst);
            Assert.Equal(0, Save.Gold);
            Assert.Equal(1, Save.RoleID);
            Assert.Equal(new[] { 1 }, Save.RoleUnlock);
            Assert.Equal(1, Save.MapTable);
            Assert.Equal(new[] { 0, -1, -1, -1 }, Save.MapUnlock);
            Assert.Equal(new[] { 0, 0, 0, 0 }, Save.MapAward);
            Assert.Equal(Enumerable.Repeat(0, RoleTalentReader.dataCount), Save.DowerList);
            Assert.Equal(Enumerable.Repeat(0, RoleTalentReader.dataCount), Save.TalentPiecesList);
            Assert.Equal(Enumerable.Repeat(1, Enum.GetValues(typeof(GodStatueEnum)).Length), Save.GodLevel);
            Assert.Equal(AtkFunction.lengthMin, Save.AtkFunction);
            Assert.Equal(1, Save.AudioMusic);
            Assert.Equal(1, Save.AudioEffect);
        }

        [Fact]
        public void GoldIsRefusedBelowZero()
        {
            PlayerPrefs.DeleteAll();
            Save.StartRead();
            Assert.True(Save.SetGold(100));
            // SetGold adds a delta. 100 plus -101 would be -1, so it is refused and gold stays
            // 100. Adding -100 gives exactly 0, which is allowed and persisted.
            Assert.False(Save.SetGold(-101));
            Assert.Equal(100, Save.Gold);
            Assert.True(Save.SetGold(-100));
            Save.StartRead();
            Assert.Equal(0, Save.Gold);
        }

        [Fact]
        public void TheDailyLimitsResetOnANewDayAndTheThirdDayUnlocksHero3()
        {
            PlayerPrefs.DeleteAll();
            Save.StartRead();
            Assert.Equal(1, Save.DayToFirst);
            Assert.True(Save.SetDayGold());
            // Calls repeat until SetMovieGold returns false, which uses up today's limit.
            while (Save.SetMovieGold())
            {
            }

            // The next day's login: today's gold and ads again, one more login day.
            string yesterday = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
            // Backdating the "date" key in yyyy-MM-dd form makes the next StartRead treat this as
            // a new day. That resets the daily counts and adds a login day.
            PlayerPrefs.SetString("date", yesterday);
            Save.StartRead();
            Assert.Equal(0, Save.DayGold);
            Assert.Equal(0, Save.MovieGold);
            Assert.Equal(2, Save.DayToFirst);
            Assert.True(Save.SetDayGold());
            Assert.True(Save.SetMovieGold());
            Assert.DoesNotContain(3, Save.RoleUnlock);

            // A second backdate counts day 3, which unlocks hero 3.
            PlayerPrefs.SetString("date", yesterday);
            Save.StartRead();
            Assert.Equal(3, Save.DayToFirst);
            Assert.Contains(3, Save.RoleUnlock);
        }
    }
}
