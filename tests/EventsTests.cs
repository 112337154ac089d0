/*
 * Plays parts of a run through the random event dialog (UIGameRandom) and the game's singletons.
 * Each test first starts a run with every screen except the HUD hidden. It then either walks the
 * hero onto an event spot or shows the dialog directly for one event row, clicks answers, and
 * checks the hero's stats, buffs and contract, Save, Time.timeScale and the texts on the dialog
 * and the HUD. Awards are also given straight through GameProp.Inst.GetAward as code strings: a
 * name and a value joined by ';', with several joined by '|'. Expected values are read from the
 * data tables rather than written into the test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.PlayerLoop;
using UnityEngine.UI;
using Xunit;
using static Tests.TestGame;

namespace Tests
{
    /// <summary>
    /// Random events, the event shop, treasure boxes, demon contracts and challenges, in a run.
    /// </summary>
    public class EventsTests
    {
        /// <summary>
        /// A run whose start screens are closed by hiding them, so that the hero stands on the map
        /// with the game running.
        /// </summary>
        static void StartRunHidingItsScreens()
        {
            StartRun();
            // Screens can appear over several frames, so during twenty frames every screen except
            // the HUD is hidden before each step. ToArray takes a copy first, so the loop does not
            // enumerate ShownList while Hide runs.
            for (int i = 0; i < 20; i++)
            {
                foreach (UIBase ui in UIManager.ShownList.Where(ui => !(ui is UIGame)).ToArray())
                {
                    ui.Hide();
                }
                FrameDriver.Step();
            }
            Assert.NotNull(Hero);
            // The run must have logged no frame errors and must not be paused.
            Assert.Empty(FrameDriver.Errors);
            Assert.Equal(1, Time.timeScale);
        }

        /// <summary>The hero walks onto a spot; the next frame sees it there.</summary>
        static void WalkTo(Vector3 _pos)
        {
            Hero.transform.position = _pos;
            Steps(1);
        }

        /// <summary>
        /// Shows the dialog for one event row directly, without any walk to a spot, and returns the
        /// shown instance.
        /// </summary>
        static UIGameRandom ShowEvent(int _id)
        {
            UIManager.Show<UIGameRandom>(0, RandomEventReader.Lookup(_id));
            return Shown<UIGameRandom>();
        }

        /// <summary>
        /// Event rows are numbered from 1 to dataCount.
        /// </summary>
        static IEnumerable<RandomEvent> Events => Enumerable.Range(1, RandomEventReader.dataCount).Select(RandomEventReader.Lookup);

        [Fact]
        public void AnEventReachedInARunOpensItsDialogAndTheAnswerGivesItsAward()
        {
            StartRunHidingItsScreens();
            // Events whose first answer is a plain strength award.
            var strength = Events.Where(e => e.getaward1.StartsWith("addPower;") && !e.getaward1.Contains('|')).ToList();
            Assert.NotEmpty(strength);
            UIGameRandom ui = null;
            RandomEvent shown = null;
            // Which event ChangeMap places is left to chance, so up to 500 maps are tried until
            // one of the strength events is shown.
            for (int i = 0; i < 500 && shown == null; i++)
            {
                // ChangeMap places an event on the map: isRan is set, the first event is not yet
                // clicked, and the hero is flagged isRandom.
                RandomEventManage.Inst.ChangeMap();
                Assert.True(GameProp.Inst.isRan);
                Assert.False(RandomEventManage.Inst.isClick[0]);
                Assert.True(Hero.isRandom);
                // Standing 5 units off the spot must not open the dialog; standing on the spot
                // must open it, mark the event clicked, clear isRan and pause time.
                WalkTo(RandomEventManage.Inst.showVe3 + new Vector3(5, 0, 0));
                Assert.Null(Shown<UIGameRandom>());
                WalkTo(RandomEventManage.Inst.showVe3);
                ui = Shown<UIGameRandom>();
                Assert.NotNull(ui);
                Assert.True(RandomEventManage.Inst.isClick[0]);
                Assert.False(GameProp.Inst.isRan);
                Assert.Equal(0, Time.timeScale);
                Assert.True(ui.Find("random").gameObject.activeSelf);
                // The shown event is identified by the name text in the dialog.
                shown = strength.FirstOrDefault(e => e.name == TextAt(ui, "random/NameT"));
                if (shown == null)
                {
                    // Any other event is hidden before the next map is tried.
                    ui.Hide();
                }
            }
            Assert.NotNull(shown);

            int power = Hero.Power;
            Click(ui, "random/answer/0");
            // Worked example: for "addPower;3", Split(';')[1] is "3", so the hero's power must
            // rise by 3.
            Assert.Equal(power + int.Parse(shown.getaward1.Split(';')[1]), Hero.Power);
            Assert.True(ui.Find("randomAward").gameObject.activeSelf);
            Assert.Equal(shown.award1, TextAt(ui, "randomAward/Text"));
            Click(ui, "randomAward/Button");
            Assert.Null(Shown<UIGameRandom>());
            // Closing the award panel hides the dialog and lets time run again.
            Assert.Equal(1, Time.timeScale);

            // An answer that needs an ad gives its award once the ad is watched; talent pieces go
            // to the run's pool and are saved with it.
            var ad = Events.SelectMany(e => new[] { e.getaward1, e.getaward2, e.getaward3, e.getaward4 }.Select((code, i) => (e, code, i)))
                .First(a => a.code.StartsWith("advice;0|addExp;") && a.e.ID != 16 && a.e.ID != 26);
            ui = ShowEvent(ad.e.ID);
            float exp = Hero.Exp;
            int level = Hero.Level;
            Click(ui, "random/answer/" + ad.i);
            // A large enough experience gain can cause a level-up, which may leave Exp lower than
            // before, so either a higher Exp or a higher Level passes.
            Assert.True(Hero.Exp > exp || Hero.Level > level);
            Assert.True(ui.Find("randomAward").gameObject.activeSelf);
            ui.Hide();
            GameProp.Inst.GetAward("addSkill;38|addBuff;regenerate");
            Assert.True(Hero.PlayerSkillDict.ContainsKey(38));
            Assert.Contains(Buffer.regenerate, Hero.bufferList);
            GameProp.Inst.GetAward("addTalent;0|addMoney;25");
            // Talent piece index 0 is counted under the pool key "1", and addMoney goes into the
            // run's gold at AwardList[0].
            Assert.Equal(1, GameProp.Inst.AwardTalentPool["1"]);
            Assert.Equal(25, GameProp.Inst.AwardList[0]);
            // GetAwardPool moves the pooled pieces into the save, here one piece for the first
            // talent.
            GameProp.Inst.GetAwardPool();
            Assert.Equal(1, Save.TalentPiecesList[0]);
        }

        [Fact]
        public void TheShopOffersOneGoodOfEachGroupAndAPurchaseIsPaidFromTheGold()
        {
            StartRunHidingItsScreens();
            Save.SetGold(1000);
            // Row 16 is the event shop; the gold given just above must show in its money display.
            UIGameRandom ui = ShowEvent(16);
            Assert.Equal("1000", TextAt(ui, "moneyBtu/Text"));
            var goods = Enumerable.Range(1, GoodsReader.dataCount).Select(GoodsReader.Lookup).ToList();
            Goods[] offered = new Goods[3];
            for (int i = 0; i < 3; i++)
            {
                string text = TextAt(ui, "random/answer/" + i + "/Text");
                // An answer's text is a good's describe, either plain or wrapped in a white colour
                // tag. The good behind the i-th answer must have option i + 1, so the shop offers
                // one good from each group.
                offered[i] = goods.First(g => text == g.describe || text == "<color=#FFFFFF>" + g.describe + "</color>");
                Assert.Equal(i + 1, offered[i].option);
            }

            // Worked example: for "addMoney;-30|addPower;3", the first part gives -30, and
            // negating it makes the price 30.
            int price = -int.Parse(offered[0].getaward.Split('|')[0].Split(';')[1]);
            string[] stat = offered[0].getaward.Split('|')[1].Split(';');
            // The stat getter is chosen by the award's name; any name other than addPower or
            // addWit reads Agility.
            Func<int> attr = stat[0] == "addPower" ? () => Hero.Power : stat[0] == "addWit" ? () => Hero.Wit : () => Hero.Agility;
            int before = attr();
            Click(ui, "random/answer/0");
            Assert.Equal(1000 - price, Save.Gold);
            Assert.Equal((1000 - price).ToString(), TextAt(ui, "moneyBtu/Text"));
            Assert.Equal(before + int.Parse(stat[1]), attr());
            Assert.Equal(offered[0].award, TextAt(ui, "randomAward/Text"));
            Click(ui, "randomAward/Button");
            // Once the award is closed, the money display is hidden again.
            Assert.False(ui.Find("moneyBtu").gameObject.activeSelf);

            // Without the gold nothing is given.
            Save.SetGold(-Save.Gold);
            before = Hero.Power;
            GameProp.Inst.GetAward("addMoney;-30|addPower;3");
            Assert.Equal(before, Hero.Power);
            Assert.Equal(0, Save.Gold);
        }

        [Fact]
        public void AChallengeBossLeavesATreasureBoxAndAdsOpenMoreBoxes()
        {
            StartRunHidingItsScreens();
            var box = new GameObject("spot").transform;
            // The box spot is placed 3 units off the hero in both x and z, away from where the
            // hero stands.
            box.position = Hero.transform.position + new Vector3(3, 0, 3);
            RandomEventManage.Inst.ChallengeBorn(box);
            Assert.True(Hero.isRandom);
            WalkTo(box.position);
            UIGameRandom ui = Shown<UIGameRandom>();
            Assert.NotNull(ui);
            Assert.True(ui.Find("treasureBox").gameObject.activeSelf);
            Assert.False(ui.Find("random").gameObject.activeSelf);

            // The state a box can change: run gold, experience, stats, buffs, talent pieces.
            Func<string> state = () => string.Join(",", GameProp.Inst.AwardList[0], Hero.Exp, Hero.Level, Hero.Power, Hero.Wit,
                Hero.Agility, typeof(AIBase).GetField("atk", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Hero), Hero.bufferList.Count, GameProp.Inst.AwardTalentPool.Values.Sum());
            string start = state();
            // The first box opens without an ad: an award is given, the box shows its close child,
            // and the confirm button appears.
            Click(ui, "treasureBox/box/0");
            Assert.NotEqual(start, state());
            Assert.True(ui.Find("treasureBox/box/0/close").gameObject.activeSelf);
            Assert.True(ui.Find("treasureBox/ed/ensureBtu").gameObject.activeSelf);

            // Another box needs an ad watched to the end.
            string one = state();
            Click(ui, "treasureBox/box/1");
            // An ad reported as not watched to the end leaves box 1 shut, and the state is
            // unchanged on the next click.
            NotifierDispense.Notify(UIGameProp.OnRewardAdOver.Name, new UIGameProp.OnRewardAdOver(false));
            Click(ui, "treasureBox/box/1");
            Assert.Equal(one, state());
            // Box 1 opens only after the confirm button is clicked. Once the third box is open,
            // the confirm button stays hidden.
            Click(ui, "treasureBox/ed/ensureBtu");
            Click(ui, "treasureBox/box/1");
            Assert.True(ui.Find("treasureBox/box/1/close").gameObject.activeSelf);
            Click(ui, "treasureBox/ed/ensureBtu");
            Click(ui, "treasureBox/box/2");
            Assert.True(ui.Find("treasureBox/box/2/close").gameObject.activeSelf);
            Assert.False(ui.Find("treasureBox/ed/ensureBtu").gameObject.activeSelf);
            // Cancelling closes the dialog and lets time run again.
            Click(ui, "treasureBox/ed/cancelBtu");
            Assert.Null(Shown<UIGameRandom>());
            Assert.Equal(1, Time.timeScale);
        }

        [Fact]
        public void ADemonContractGivesItsTwoBuffsAndReplacesTheLastOne()
        {
            StartRunHidingItsScreens();
            var devils = Events.Where(e => e.name == "瓶中魔鬼").ToList();
            Assert.NotEmpty(devils);
            // Every contract buff of SpecialEvent can be signed.
            var named = devils.SelectMany(e => (e.getaward2 + "|" + e.getaward3).Split('|')).Select(p => p.Split(';').Last()).ToHashSet();
            Assert.All(Enumerable.Range(1, SpecialEventReader.dataCount), i => Assert.Contains(SpecialEventReader.Lookup(i).getaward, named));

            UIGameRandom ui = ShowEvent(devils[0].ID);
            // Only the middle two answers, the two contracts, are offered.
            Assert.False(ui.Find("random/answer/0").gameObject.activeSelf);
            Assert.False(ui.Find("random/answer/3").gameObject.activeSelf);
            Click(ui, "random/answer/1");
            // Worked example: an award of "code;A|code;B" yields the buffs [A, B]. The hero's
            // demonContract must hold them in that order, and both must be in bufferList.
            Buffer[] first = devils[0].getaward2.Split('|').Select(p => Enum.Parse<Buffer>(p.Split(';')[1])).ToArray();
            Assert.Equal(first, Hero.demonContract);
            Assert.Contains(first[0], Hero.bufferList);
            Assert.Contains(first[1], Hero.bufferList);
            ui.Hide();

            ui = ShowEvent(devils[0].ID);
            Click(ui, "random/answer/2");
            Buffer[] second = devils[0].getaward3.Split('|').Select(p => Enum.Parse<Buffer>(p.Split(';')[1])).ToArray();
            Assert.Equal(second, Hero.demonContract);
            // Signing the second contract replaces the first, so any buff of the first contract
            // that is not in the second must be removed.
            Assert.All(first.Except(second), b => Assert.DoesNotContain(b, Hero.bufferList));
            ui.Hide();
        }

        [Fact]
        public void PowerAndWitFromAnAwardShowOnTheHud()
        {
            StartRunHidingItsScreens();
            UIGame hud = Shown<UIGame>();
            GameProp.Inst.GetAward("addPower;3|addWit;3");
            Assert.Equal(Hero.Power.ToString(), TextAt(hud, "attr/power"));
            Assert.Equal(Hero.Wit.ToString(), TextAt(hud, "attr/wit"));
            // The HP text shows the hero's HP as a whole number, then '/', then MaxHp.
            Assert.Equal((int)Hero.HP + "/" + Hero.MaxHp, TextAt(hud, "hp/Text"));
        }

        [Fact]
        public void TheHudListsTheGainedPassivesAndTheCurrentContract()
        {
            StartRunHidingItsScreens();
            Transform tips = Shown<UIGame>().Find("tips");
            // Lists the texts of the active tip lines, in child order.
            List<string> Listed() => tips.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<Text>().text).ToList();
            Assert.Empty(Listed());
            // The test takes the first RoleSkill row with isInitiative 1 as the passive skill it
            // grants.
            int passive = Enumerable.Range(1, RoleSkillReader.dataCount).First(id => RoleSkillReader.Lookup(id).isInitiative == 1);
            GameProp.Inst.GetAward("addSkill;" + passive);
            Assert.Equal(new[] { RoleSkillReader.Lookup(passive).functions }, Listed());

            RandomEvent devil = Events.First(e => e.name == "瓶中魔鬼");
            // Both contracts are signed one after the other, so only the second one is current.
            foreach (string answer in new[] { "random/answer/1", "random/answer/2" })
            {
                UIGameRandom ui = ShowEvent(devil.ID);
                Click(ui, answer);
                ui.Hide();
            }
            // The descriptions of the current contract's buffs are looked up in SpecialEvent by
            // matching getaward to each buff name.
            string[] contract = devil.getaward3.Split('|').Select(p => Enumerable.Range(1, SpecialEventReader.dataCount)
                .Select(SpecialEventReader.Lookup).First(e => e.getaward == p.Split(';')[1]).descrip).ToArray();
            // One frame is run so the HUD can refresh. The tip lines must then list the passive
            // first and the contract lines after it.
            Steps(1);
            Assert.Equal(new[] { RoleSkillReader.Lookup(passive).functions }.Concat(contract), Listed());
        }

        [Fact]
        public void EachChallengeIsStartedCountedAndFinishedWithItsAward()
        {
            StartRunHidingItsScreens();
            // Event 26's accepting answer starts one of the three at random.
            UIGameRandom ui = ShowEvent(26);
            Click(ui, "random/answer/1");
            Assert.Contains(Buffer.challengeDamageDown, Hero.bufferList);
            ui.Hide();

            // Kills: the handicap lasts until the fifth kill, which gives the attack speed buff.
            ChallengeManager.Inst.StartChallenge(ChallengeType.KillChallenge);
            for (int i = 0; i < 5; i++)
            {
                Assert.DoesNotContain(Buffer.challengeAtkSpdUp, Hero.bufferList);
                // A new enemy is spawned 6 units from the hero and given a frame before it is
                // struck. The huge negative HP change kills it at once, and the next frame handles
                // the death.
                DeadmanAI slime = MapManager.Inst.CreatDeadmanAI(Hero.transform.position + new Vector3(6, 0, 0), 1, 1f);
                Steps(1);
                slime.HPControl(-100000);
                Steps(1);
            }
            Assert.Contains(Buffer.challengeAtkSpdUp, Hero.bufferList);
            Assert.DoesNotContain(Buffer.challengeDamageDown, Hero.bufferList);

            // A level-up: the attack range buff.
            ChallengeManager.Inst.StartChallenge(ChallengeType.LvUpChallenge);
            // Adds one point more than the experience the current level needs. For example, if the
            // level needs 100, the hero gets 101 and levels up.
            Hero.ExpAdd(LevelReader.Lookup(Hero.Level).exp + 1);
            // The level-up screen may take up to 200 frames to show, and the challenge buff is
            // checked only after it has appeared.
            StepUntil(() => Shown<UIGameUpgrade>() != null, 200);
            Assert.Contains(Buffer.challengeAtkRangeUp, Hero.bufferList);
            Assert.DoesNotContain(Buffer.challengeDamageDown, Hero.bufferList);
            // The upgrade screen and any other screens are hidden, so the boss part runs with only
            // the HUD up.
            Shown<UIGameUpgrade>().Hide();
            foreach (UIBase screen in UIManager.ShownList.Where(s => !(s is UIGame)).ToArray())
            {
                screen.Hide();
            }

            // The boss: the stage's boss comes; beaten, it leaves a treasure box.
            int count = MapManager.Inst.DeadmanList.Count;
            ChallengeManager.Inst.StartChallenge(ChallengeType.BossChallenge);
            DeadmanAI boss = MapManager.Inst.DeadmanList[count];
            // The boss's DeadmanReader row must have type 3, and the boss must be flagged to drop
            // the challenge box.
            Assert.Equal(3, DeadmanReader.Lookup(boss.RoleID).type);
            Assert.True(boss.isDropChallenge);
            Steps(1);
            boss.HPControl(-10000000);
            Steps(1);
            // Beating the boss ends the handicap and flags the hero for the box spot. Walking onto
            // the boss's position opens the treasure box dialog.
            Assert.DoesNotContain(Buffer.challengeDamageDown, Hero.bufferList);
            Assert.True(Hero.isRandom);
            WalkTo(boss.transform.position);
            Assert.True(Shown<UIGameRandom>().Find("treasureBox").gameObject.activeSelf);
        }
    }
}
