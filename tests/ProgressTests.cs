/*
 * Drives whole runs through the shared TestGame helpers and checks how a run progresses:
 * experience from pickups, the level-up stat and skill screens, the move from one area to the
 * next, the win or loss screen, and what ends up in Save. KillAll, PassLevelUp and ClearArea build
 * on one another. ClearArea kills every monster and passes any level-up screen each frame until a
 * loading screen or the area-over screen appears, so the area tests call it once per area. The
 * tests depend on stepping frames between clicks, because screens such as UIGameUpgrade and
 * UISkillChoose only appear after frames run. One test changes the static skill draw weights and
 * puts them back in a finally block.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.PlayerLoop;
using Xunit;
using static Tests.TestGame;

namespace Tests
{
    /// <summary>
    /// A run's progress: kills leave experience, level-ups open the stat and skill screens, the
    /// areas follow one another, and a stage ends in a win or a loss and back to the city.
    /// </summary>
    public class ProgressTests
    {
        /// <summary>
        /// Recomputed on every read, so the count drops as the hero collects pickups; a collected
        /// pickup leaves the list once it is inactive or gone.
        /// </summary>
        static List<GameObject> Pickups => FrameDriver.Roots.Where(r => r.activeSelf && r.GetComponent<AwardObj>() != null).ToList();

        /// <summary>Kills every living monster at once.</summary>
        static void KillAll()
        {
            // One hit of -1000000 is far beyond any HP these tests meet, so a single call per
            // monster is enough.
            foreach (DeadmanAI item in Alive)
            {
                item.HPControl(-1000000);
            }
        }

        /// <summary>A level-up's screens: the points spread over the three stats, then a random stat.</summary>
        static void PassLevelUp()
        {
            UIGameUpgrade upgrade = Shown<UIGameUpgrade>();
            string[] stats = { "power", "wit", "agility" };
            // While the screen is shown and points remain, each pass adds one point in turn to
            // power, wit and agility. For example, 3 points give one each and 57 give 19 each. The
            // cap of 100 ends the loop if clicks stop lowering the count, as happens once every
            // stat is capped.
            for (int i = 0; upgrade != null && TextAt(upgrade, "num") != "0" && i < 100; i++)
            {
                Click(upgrade, stats[i % 3] + "/add");
            }
            if (upgrade != null)
            {
                // Confirm is clicked even with points left, because the stat-cap test shows that a
                // confirm with no room left still closes the screen.
                Click(upgrade, "ensureBtu");
            }
            if (Shown<UISkillChoose>() != null)
            {
                // Slot 4 is the choice these tests use to get past the skill screen; the first
                // test shows that it adds one stat point instead of a skill.
                Click(Shown<UISkillChoose>(), "skillChooseBag/skillChoose4/skillChooseBtn");
            }
        }

        /// <summary>Fights the area: kills what comes and passes level-ups until the area ends.</summary>
        static void ClearArea()
        {
            // Waits out any loading screen first, because the loop below stops as soon as one is
            // shown and would otherwise end at once.
            StepUntil(() => Shown<UILoadingMap>() == null, 200);
            // Each frame kills everything and passes level-ups. It stops when the next area's
            // loading screen or the area-over screen appears, and gives up after 3000 frames.
            StepUntil(() =>
            {
                KillAll();
                PassLevelUp();
                return Shown<UILoadingMap>() != null || Shown<UIGameAreaOver>() != null;
            }, 3000);
        }

        /// <summary>
        /// Follows a fresh run from the opening skill choice, through the first kills and the
        /// pickups collected one at a time, to the level-2 stat screen and a passive skill set into
        /// slot 1 with the waves released.
        /// </summary>
        [Fact]
        public void KillsLeaveExperienceAndALevelUpEndsWithANewSkillInASlot()
        {
            UISkillChoose choose = StartRun();
            // The run starts on the first skill choice, with the waves held.
            Assert.False(GameProp.Inst.isUpdate);
            // The stat total is taken before the slot-4 choice, which should raise it by exactly
            // one.
            int stats = Hero.Power + Hero.Wit + Hero.Agility;
            Click(choose, "skillChooseBag/skillChoose4/skillChooseBtn");
            Assert.Null(Shown<UISkillChoose>());
            Assert.Equal(stats + 1, Hero.Power + Hero.Wit + Hero.Agility);
            // The guide shows the first time only.
            Assert.Equal(1, Save.GuideList[0]);
            Click(Shown<UIGuide>(), "GameStart/Button");
            Assert.NotNull(Shown<UIGameHint>());

            // Three slimes of 15 experience and 5 gold each.
            StepUntil(() => Alive.Count == 3);
            KillAll();
            StepUntil(() => Pickups.Count == 3, 200);
            // Three slimes at 5 gold each make 15 in AwardList[0], the run's gold. Experience
            // stays 0 until a pickup is touched.
            Assert.Equal(15, GameProp.Inst.AwardList[0]);
            Assert.Equal(0f, Hero.Exp);
            // Each pickup within reach of the hero gives its share of the experience.
            Hero.transform.position = Pickups[0].transform.position;
            FrameDriver.Step();
            Assert.True(Pickups.Count < 3);
            // Leaving level 1 costs 30. With one pickup taken: 15 × 1 = 15 + 30 × 0. With all
            // three taken in one frame: 45 = 15 + 30 × 1.
            Assert.Equal(15f * (3 - Pickups.Count), Hero.Exp + 30 * (Hero.Level - 1));
            // The rest are collected one per frame by moving the hero onto each of them.
            foreach (GameObject item in Pickups)
            {
                Hero.transform.position = item.transform.position;
                FrameDriver.Step();
            }
            // 45 passes level 1's 30: level 2 with 15 left.
            Assert.Empty(Pickups);
            Assert.Equal(2, Hero.Level);
            Assert.Equal(15f, Hero.Exp);
            Assert.Equal(0, GameProp.Inst.AwardList[1]);

            // The stat screen opens a few frames after the level, holding 3 points for the one
            // level gained.
            StepUntil(() => Shown<UIGameUpgrade>() != null, 100);
            UIGameUpgrade upgrade = Shown<UIGameUpgrade>();
            Assert.Equal("3", TextAt(upgrade, "num"));
            // Confirming with points unspent leaves the screen open.
            Click(upgrade, "ensureBtu");
            Assert.NotNull(Shown<UIGameUpgrade>());
            int power = Hero.Power;
            // Four clicks against 3 points: the fourth does nothing, so the count stops at "0" and
            // power rises by only 3.
            for (int i = 0; i < 4; i++)
            {
                Click(upgrade, "power/add");
            }
            Assert.Equal("0", TextAt(upgrade, "num"));
            Click(upgrade, "ensureBtu");
            Assert.Equal(power + 3, Hero.Power);
            Assert.Equal(1, Time.timeScale);

            choose = Shown<UISkillChoose>();
            Assert.NotNull(choose);
            // Takes the first of the three choices whose skill has isInitiative 0. Choosing it
            // opens the setSkillPos slot picker, and First fails the test if none of the three
            // qualifies.
            int slot = Enumerable.Range(1, 3).First(i =>
                RoleSkillReader.Lookup(SkillShown(choose, i)).isInitiative == 0);
            int id = SkillShown(choose, slot);
            Click(choose, "skillChooseBag/skillChoose" + slot + "/skillChooseBtn");
            Assert.True(choose.Find("setSkillPos").gameObject.activeSelf);
            Click(choose, "setSkillPos/1");
            Assert.Null(Shown<UISkillChoose>());
            Assert.Equal(id, Hero.GetId(1));
            // With the skill screen closed, the waves run again.
            Assert.True(GameProp.Inst.isUpdate);
            FrameDriver.Steps(5);
            Assert.Empty(FrameDriver.Errors);
        }

        /// <summary>The RoleSkill id a choice shows, found by its name.</summary>
        static int SkillShown(UISkillChoose _ui, int _i)
        {
            string name = TextAt(_ui, "skillChooseBag/skillChoose" + _i + "/skillName");
            return Enumerable.Range(1, RoleSkillReader.dataCount).First(id => RoleSkillReader.Lookup(id).functions == name);
        }

        /// <summary>
        /// Clears all five areas and follows the win: the move between areas, the gold and award
        /// paid, the unlock screen, and the values read back from the save.
        /// </summary>
        [Fact]
        public void ClearingTheAreasLeadsToTheWinWhoseGoldAndUnlockAreSaved()
        {
            StartRun();
            CloseRunStart();
            // The spawn point is recorded because the hero is expected back on it when the next
            // area loads.
            Vector3 born = MapManager.Inst.mapCreat.BornPos;

            ClearArea();
            // Area 1 cleared: the loading screen carries the run to area 2, the hero back at the start.
            Assert.NotNull(Shown<UILoadingMap>());
            Assert.Equal(2, MapManager.Inst.Area);
            Assert.False(GameProp.Inst.isUpdate);
            // The hero is put back at the spawn point, within 0.01 units.
            Assert.True(Vector3.Distance(born, Hero.transform.position) < 0.01f);
            Assert.Empty(Pickups);
            StepUntil(() => Shown<UILoadingMap>() == null, 200);
            Assert.Equal("区域2", TextAt(Shown<UIGameHint>(), "message/areaT"));
            // One cleared area of five gives 20. The same scale gives 100 for the whole stage and
            // 4 for the loss test's single kill.
            Assert.Equal(20, Save.MapUnlock[0]);
            Assert.True(GameProp.Inst.isUpdate);

            // Areas 2 to 5. After area 5 no new area loads and the area-over screen opens instead.
            for (int area = 2; area <= 5; area++)
            {
                ClearArea();
                if (area < 5)
                {
                    Assert.Equal(area + 1, MapManager.Inst.Area);
                }
            }

            UIGameAreaOver over = Shown<UIGameAreaOver>();
            Assert.NotNull(over);
            Assert.True(over.Find("win").gameObject.activeSelf);
            Assert.False(over.Find("over").gameObject.activeSelf);
            // The gold paid by the award button is the run's gold plus DropGoldAdd().
            int gold = GameProp.Inst.AwardList[0] + GameProp.Inst.DropGoldAdd();
            Assert.True(gold > 0);
            // Only the start of the label is checked, so the label may go on past the base amount.
            Assert.StartsWith(GameProp.Inst.AwardList[0].ToString(), TextAt(over, "ScrollView/Viewport/Content/gold/body/num"));
            Assert.Equal("技能上限天赋*1", TextAt(over, "win/award/num"));
            int saved = Save.Gold;
            Click(over, "awardBtu");

            // The award button adds the gold to Save straight away.
            Assert.Equal(saved + gold, Save.Gold);
            UIGameMapUnlock unlock = Shown<UIGameMapUnlock>();
            Assert.NotNull(unlock);
            Click(unlock, "Button");
            StepUntil(() => Shown<UIMain>() != null);
            Assert.True(GameProp.Inst.isMain);

            // The save read back: the stage cleared, the next one unlocked and chosen, its award given.
            Save.StartRead();
            // After the re-read, the values below show what was actually written to the save, not
            // only what was held in memory.
            Assert.Equal(saved + gold, Save.Gold);
            Assert.Equal(100, Save.MapUnlock[0]);
            Assert.Equal(0, Save.MapUnlock[1]);
            Assert.Equal(1, Save.MapAward[0]);
            Assert.Equal(2, Save.MapTable);
            Assert.True(Save.TalentPiecesList[0] >= 1);
        }

        /// <summary>
        /// A single kill followed by the hero's death: the loss screen, the progress stored for
        /// that kill, the gold paid, and the return to the city with the stage unchanged.
        /// </summary>
        [Fact]
        public void DeathShowsTheResultsOfALossAndGoesBackToTheCity()
        {
            StartRun();
            CloseRunStart();
            StepUntil(() => Alive.Count == 3);
            Alive[0].HPControl(-1000000);
            // Waits until the kill's gold is counted, so the loss has something to pay out.
            StepUntil(() => GameProp.Inst.AwardList[0] > 0, 200);
            // The hit is repeated, up to 100 times, because one hit can be absorbed, for example
            // by invincibility or dodge as RunTests shows.
            for (int i = 0; i < 100 && Hero.HP > 0; i++)
            {
                Hero.HPControl(-1000000);
            }

            // The death screen comes within 10 frames and holds the waves.
            StepUntil(() => Shown<UIGameOverReturn>() != null, 10);
            Assert.False(GameProp.Inst.isUpdate);
            StepUntil(() => Shown<UIGameAreaOver>() != null, 200);
            UIGameAreaOver over = Shown<UIGameAreaOver>();
            Assert.True(over.Find("over").gameObject.activeSelf);
            Assert.False(over.Find("win").gameObject.activeSelf);
            // One of area 1's five slimes: 20% * 1/5.
            Assert.Equal("攻略进度：4%", TextAt(over, "over/numT"));
            Assert.Equal(4, Save.MapUnlock[0]);
            // A loss works out its gold the same way as a win.
            int gold = GameProp.Inst.AwardList[0] + GameProp.Inst.DropGoldAdd();
            int saved = Save.Gold;

            Click(over, "awardBtu");
            StepUntil(() => Shown<UIMain>() != null);
            Assert.Equal(saved + gold, Save.Gold);
            Assert.True(GameProp.Inst.isMain);
            // The chosen stage stays 1 after a loss.
            Assert.Equal(1, Save.MapTable);
        }

        /// <summary>
        /// A level-up still due at death must not carry its stat or skill screen over into the
        /// city.
        /// </summary>
        [Fact]
        public void ARunThatEndsWithALevelUpDueLeavesNoLevelUpScreenInTheCity()
        {
            StartRun();
            CloseRunStart();
            // 40 passes level 1's cost of 30, so a level-up is pending when the hero dies.
            Hero.ExpAdd(40);
            for (int i = 0; i < 100 && Hero.HP > 0; i++)
            {
                Hero.HPControl(-1000000);
            }
            // The level-up opens behind the death screens; a loss with nothing won goes back by itself.
            StepUntil(() => Shown<UIGameUpgrade>() != null, 100);
            // No click is needed to get back to the city; the checks below then find neither
            // screen left over.
            StepUntil(() => Shown<UIMain>() != null, 300);
            Assert.Null(Shown<UIGameUpgrade>());
            Assert.Null(Shown<UISkillChoose>());
        }

        /// <summary>
        /// Huge experience stops at the last level, and the stat screen offers the points for every
        /// level passed on the way.
        /// </summary>
        [Fact]
        public void TheLastLevelHoldsAndTheLevelsGainedBeforeItAreReported()
        {
            StartRun();
            CloseRunStart();
            int cap = LevelReader.dataCount;
            // 3e9 is more than any finite cost. The last level costs int.MaxValue (see
            // ReaderTests), so a second add changes nothing.
            Hero.ExpAdd(3e9f);
            Assert.Equal(cap, Hero.Level);
            Hero.ExpAdd(3e9f);
            Assert.Equal(cap, Hero.Level);

            // Every level but the first was gained: three points each.
            StepUntil(() => Shown<UIGameUpgrade>() != null, 100);
            // Three points per level gained. For example, a 30-level table gives 3 × 29 = 87.
            Assert.Equal((3 * (cap - 1)).ToString(), TextAt(Shown<UIGameUpgrade>(), "num"));
            // Hide closes the screen without confirming, and the step after checks that nothing
            // was logged as an error.
            Shown<UIGameUpgrade>().Hide();
            Assert.Empty(FrameDriver.Errors);
        }

        /// <summary>
        /// Rewrites the static draw weights to check that the skill choice offers exactly the
        /// drawable skills and is skipped when fewer than three remain.
        /// </summary>
        [Fact]
        public void TheSkillDrawTakesEveryWeightedSkillAndNeedsThree()
        {
            StartRun();
            CloseRunStart();
            // The original weights are copied so the finally block can restore them, because the
            // rows are static and other tests read them.
            var weights = Enumerable.Range(1, RoleSkillReader.dataCount).ToDictionary(id => id, id => RoleSkillReader.Lookup(id).random);
            try
            {
                // Only three skills can be drawn, each of weight 1: all three are offered.
                int[] three = { 1, 4, 37 };
                foreach (int id in weights.Keys)
                {
                    RoleSkillReader.Lookup(id).random = three.Contains(id) ? 1 : 0;
                }
                // Five draws in a row must all show the same three, so a single lucky draw cannot
                // pass.
                for (int n = 0; n < 5; n++)
                {
                    UIManager.Show<UISkillChoose>();
                    UISkillChoose choose = Shown<UISkillChoose>();
                    // Sorted first, because the order in which the three appear is not fixed.
                    Assert.Equal(three, Enumerable.Range(1, 3).Select(i => SkillShown(choose, i)).OrderBy(i => i));
                    choose.Hide();
                }

                // One of them learned to its last level leaves two: no choice is offered.
                Hero.AddSkill(37, -1);
                Hero.PlayerSkillDict[37].skillLv = RoleSkillReader.Lookup(37).skillMax;
                UIManager.Show<UISkillChoose>();
                Assert.Null(Shown<UISkillChoose>());
                Assert.True(GameProp.Inst.isUpdate);

                // Only passive skills can be drawn: three of them are offered all the same.
                int[] passive = { 38, 39, 40 };
                // Only ids 38 to 40 keep any weight for this last draw.
                foreach (int id in weights.Keys)
                {
                    RoleSkillReader.Lookup(id).random = passive.Contains(id) ? 1 : 0;
                }
                UIManager.Show<UISkillChoose>();
                Assert.Equal(passive, Enumerable.Range(1, 3).Select(i => SkillShown(Shown<UISkillChoose>(), i)).OrderBy(i => i));
                Shown<UISkillChoose>().Hide();
            }
            finally
            {
                // Puts every weight back, even when an assertion above failed.
                foreach (KeyValuePair<int, int> item in weights)
                {
                    RoleSkillReader.Lookup(item.Key).random = item.Value;
                }
            }
            Assert.Empty(FrameDriver.Errors);
        }

        /// <summary>
        /// The stat screen caps what level-ups can add to each stat at 20. A confirm with
        /// unplaceable points left over still closes the screen and leads on to the skill choice.
        /// </summary>
        [Fact]
        public void ALevelUpPastTheStatCapsIsConfirmedWithTheRoomLeft()
        {
            StartRun();
            CloseRunStart();
            // Level 20: 57 points, spread 19 to each stat.
            Hero.ExpAdd(3991);
            StepUntil(() => Shown<UIGameUpgrade>() != null, 100);
            Assert.Equal("57", TextAt(Shown<UIGameUpgrade>(), "num"));
            PassLevelUp();
            // addNumList counts the points level-ups have added to power, wit and agility.
            Assert.Equal(new[] { 19, 19, 19 }, UIGameProp.Inst.addNumList);

            // Two more levels give 6 points, but each stat takes at most 20 from level-ups: 3 fit.
            Hero.ExpAdd(840);
            // Two more levels give 6 points.
            Assert.Equal(22, Hero.Level);
            StepUntil(() => Shown<UIGameUpgrade>() != null, 100);
            UIGameUpgrade upgrade = Shown<UIGameUpgrade>();
            int stats = Hero.Power + Hero.Wit + Hero.Agility;
            // Two clicks per stat. Each stat at 19 accepts one more to reach 20, so three clicks
            // are refused and "3" is left.
            foreach (string stat in new[] { "power", "wit", "agility", "power", "wit", "agility" })
            {
                Click(upgrade, stat + "/add");
            }
            Assert.Equal("3", TextAt(upgrade, "num"));
            Click(upgrade, "ensureBtu");
            Assert.Null(Shown<UIGameUpgrade>());
            Assert.Equal(stats + 3, Hero.Power + Hero.Wit + Hero.Agility);
            Assert.Equal(new[] { 20, 20, 20 }, UIGameProp.Inst.addNumList);
            Assert.NotNull(Shown<UISkillChoose>());
        }

        /// <summary>
        /// Stages 1 to 3 are set as cleared and awarded, and the last stage is chosen. It is then
        /// cleared twice: only the first clear pays its 3000 bonus gold and shows the award.
        /// </summary>
        [Fact]
        public void TheLastStageGivesItsRewardOnTheFirstClearOnly()
        {
            StartCity();
            for (int i = 0; i < 3; i++)
            {
                // Indexes 0 to 2 are stages 1 to 3. Index 3 goes with table 4, as the MapAward[3]
                // check below shows.
                Save.SetMapUnlock(i, 100);
                Save.SetMapAward(i);
            }
            Save.SetMapUnlock(3, 0);
            Save.SetMapTable(4);
            UIMain main = StartCity(false);
            // The first clear of the last stage gives its 3000 gold; a second clear only the run's gold.
            for (int run = 0; run < 2; run++)
            {
                // The gold is taken before each run so the gain from that run alone can be
                // checked.
                int saved = Save.Gold;
                Click(main, "gameBtu/startGameBtu");
                StepUntil(() => Shown<UILoading>() == null);
                Click(Shown<UISkillChoose>(), "skillChooseBag/skillChoose4/skillChooseBtn");
                // The guide screen is closed only if it appears.
                if (Shown<UIGuide>() != null)
                {
                    Click(Shown<UIGuide>(), "GameStart/Button");
                }
                for (int area = 1; area <= 5; area++)
                {
                    ClearArea();
                }
                UIGameAreaOver over = Shown<UIGameAreaOver>();
                Assert.True(over.Find("win").gameObject.activeSelf);
                // The award block is shown on the first clear only.
                Assert.Equal(run == 0, over.Find("win/award").gameObject.activeSelf);
                int gold = GameProp.Inst.AwardList[0] + GameProp.Inst.DropGoldAdd();
                Click(over, "awardBtu");
                StepUntil(() => Shown<UIMain>() != null);
                // Run 0 adds the 3000 bonus; run 1 adds only the run's gold.
                Assert.Equal(saved + gold + (run == 0 ? 3000 : 0), Save.Gold);
                // There is no stage after this one, so the chosen stage stays 4.
                Assert.Equal(4, Save.MapTable);
                Assert.Equal(1, Save.MapAward[3]);
                // The city screen is fetched again for the next run's start click.
                main = Shown<UIMain>();
            }
        }
    }
}
