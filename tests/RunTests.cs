/*
 * Checks a run's moment-to-moment rules through the HUD. Run() reaches a playable run, and Walk()
 * feeds pointer down, drag and up to the joystick while frames step. The tests then measure
 * movement, targeting, damage and buff speeds against table values. Distances assume 30 frames per
 * second of game time, so a walk of N frames covers speed × N / 30. Several tests set
 * GameProp.Inst.isUpdate to false to hold the waves, so only the monsters they place are on the
 * map.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.PlayerLoop;
using UnityEngine.UI;
using Xunit;
using static Tests.TestGame;

namespace Tests
{
    /// <summary>
    /// A run: the hero on the map with the HUD, the joystick, basic attacks against the waves,
    /// and the rules of targeting, hits and speed that the run rests on.
    /// </summary>
    public class RunTests
    {
        /// <summary>A run with the start screens closed: the hero on the map, the game going.</summary>
        static UIGame Run()
        {
            StartRun();
            CloseRunStart();
            return Shown<UIGame>();
        }

        /// <summary>Drags the joystick by _drag pixels from its centre for _frames frames, then lets go.</summary>
        static void Walk(UIGame _ui, Vector2 _drag, int _frames)
        {
            // The drag is measured from the joystick's own position.
            Vector2 centre = _ui.Find("joystick").position;
            Pointer(_ui, "joystick", "down", centre);
            Pointer(_ui, "joystick", "drag", centre + _drag);
            // The drag is held for the given frames, then released at the centre. The walk test
            // checks that the hero stops after the release.
            FrameDriver.Steps(_frames);
            Pointer(_ui, "joystick", "up", centre);
        }

        /// <summary>
        /// Checks the hero's model, full HP and bars, the basic attack in position 0, and the first
        /// wave spawning with its count and id and closing in.
        /// </summary>
        [Fact]
        public void ARunStartsWithTheHeroItsBarsAndBasicAttackAndTheFirstWaveComes()
        {
            UIGame ui = Run();
            Assert.NotNull(ui);
            PlayerAI hero = Hero;
            Assert.NotNull(hero);
            // The hero's object takes the demoID name of the chosen role.
            Assert.Equal(RoleReader.Lookup(Save.RoleID).demoID, hero.name);
            Assert.Equal(hero.MaxHp, hero.HP);
            Assert.Equal(1f, hero.VertexUI.Find("hp").GetComponent<Image>().fillAmount);
            Assert.NotNull(hero.VertexUI.Find("mp"));
            Assert.Equal(hero.MaxHp + "/" + hero.MaxHp, TextAt(ui, "hp/Text"));
            Assert.IsType<GeneralAttack>(hero.skillList[hero.GetIndexWithPos(0)]);
            Assert.Contains(hero, InteractionManager.Inst.PlayerObjsPool);

            // Area 1's first wave: its monsters, each with its bar, coming for the hero.
            LevelSetting wave = LevelSettingReader.Lookup(1);
            Assert.Empty(Alive);
            // Waits HappenTime seconds at 30 frames each, plus 60 frames of margin. For example, 2
            // seconds gives 120 frames.
            StepUntil(() => Alive.Count > 0, (int)(wave.HappenTime * 30) + 60);
            Assert.Equal(wave.MonsterNum, Alive.Count);
            Assert.All(Alive, m =>
            {
                Assert.Equal(int.Parse(wave.MonsterId), m.RoleID);
                Assert.Contains(m, InteractionManager.Inst.PlayerObjsPool);
                Assert.NotNull(m.VertexUI.Find("amount/value"));
            });
            // The first monster must be closer after 15 frames, which shows it is moving toward
            // the hero.
            float distance = Vector3.Distance(Alive[0].transform.position, hero.transform.position);
            FrameDriver.Steps(15);
            Assert.True(Vector3.Distance(Alive[0].transform.position, hero.transform.position) < distance);
            Assert.Empty(FrameDriver.Errors);
        }

        /// <summary>
        /// Right, up and a diagonal down-left. Screen x maps to world x and screen y to world z.
        /// </summary>
        [Theory]
        [InlineData(100, 0)]
        [InlineData(0, 100)]
        [InlineData(-70, -70)]
        public void TheJoystickMovesTheHeroTheWayItPoints(float _x, float _y)
        {
            UIGame ui = Run();
            Vector3 start = Hero.transform.position;
            Walk(ui, new Vector2(_x, _y), 15);
            Vector3 moved = Hero.transform.position - start;

            // Screen up is the map's forward: the hero walks 15 frames at its speed.
            Assert.True(Vector3.Dot(moved.normalized, new Vector3(_x, 0, _y).normalized) > 0.999f, moved.ToString());
            // Fifteen frames are half a second, so the hero covers speed × 0.5.
            Assert.Equal(Hero.speed * 15 / 30f, moved.magnitude, 0.01f);
            Assert.False(Hero.Effect.Find("hintFoward").gameObject.activeSelf);
            FrameDriver.Steps(5);
            // Five more frames after the release add no movement, to 4 decimal places.
            Assert.Equal(0f, Vector3.Distance(start + moved, Hero.transform.position), 4);
            Assert.Empty(FrameDriver.Errors);
        }

        [Fact]
        public void TheBasicAttackButtonLowersTheNearestMonstersHP()
        {
            UIGame ui = Run();
            float range = Hero.skillList[0].range;
            // Waits until a monster is within 1.5 times the basic attack's range.
            StepUntil(() => Alive.Any(m => Vector3.Distance(m.transform.position, Hero.transform.position) < range * 1.5f));
            DeadmanAI nearest = Alive.OrderBy(m => Vector3.Distance(m.transform.position, Hero.transform.position)).First();

            // Down then up on skill/0 fires the basic attack. The target is set to the nearest
            // monster at once, and its HP must drop within 60 frames.
            Pointer(ui, "skill/0", "down", Vector2.zero);
            Pointer(ui, "skill/0", "up", Vector2.zero);
            Assert.Same(nearest, Hero.targetAI);
            StepUntil(() => nearest.HP < nearest.MaxHp, 60);
        }

        [Fact]
        public void PauseStopsTheRunAndItsReturnButtonGoesBackToTheCity()
        {
            UIGame ui = Run();
            Click(ui, "pauseBtu");
            UIGamePause pause = Shown<UIGamePause>();
            Assert.NotNull(pause);
            // The pause screen stops time completely.
            Assert.Equal(0, Time.timeScale);

            // The return button opens a confirm box, and only its ensure button leaves the run.
            Click(pause, "returnBtu");
            Click(pause, "returnBox/ensureBtu");
            StepUntil(() => Shown<UIMain>() != null);
            Assert.Null(Shown<UIGame>());
            Assert.Null(Hero);
            Assert.True(GameProp.Inst.isMain);
            // Leaving through pause restores normal time.
            Assert.Equal(1, Time.timeScale);
        }

        /// <summary>
        /// Leaves a run while skill 22's ClonedAI is active. The next run's hero must stand still
        /// without input and then walk only by its own speed.
        /// </summary>
        [Fact]
        public void TheNextRunsHeroStandsStillWhenItsObjectWasTheLastRunsClone()
        {
            UIGame ui = Run();
            // The waves are held so nothing else moves the hero.
            GameProp.Inst.isUpdate = false;
            // Skill 22 is put in slot 1, the slot the skill/1 button fires.
            Hero.AddSkill(22, 1);
            Pointer(ui, "skill/1", "down", Vector2.zero);
            Pointer(ui, "skill/1", "up", Vector2.zero);
            // The clone roams about the hero, then the run is left.
            StepUntil(() => InteractionManager.Inst.PlayerObjsPool.Any(ai => ai is ClonedAI), 60);
            FrameDriver.Steps(90);
            Click(ui, "pauseBtu");
            Click(Shown<UIGamePause>(), "returnBtu");
            Click(Shown<UIGamePause>(), "returnBox/ensureBtu");
            StepUntil(() => Shown<UIMain>() != null);

            Click(Shown<UIMain>(), "gameBtu/startGameBtu");
            StepUntil(() => Shown<UILoading>() == null);
            Vector3 start = Hero.transform.position;
            Steps(60);
            // With no input for 60 frames, the hero has not moved at all.
            Assert.Equal(start, Hero.transform.position);
            Click(Shown<UISkillChoose>(), "skillChooseBag/skillChoose4/skillChooseBtn");
            Walk(Shown<UIGame>(), new Vector2(100, 0), 15);
            // A 15-frame walk to the right must give exactly speed × 0.5 along x.
            Assert.Equal(start.x + Hero.speed * 15 / 30f, Hero.transform.position.x, 0.01f);
        }

        /// <summary>
        /// A monster killed at full HP leaves the target pool at once. Its object goes inactive and
        /// drops its DeadmanAI, and the next spawn reuses the same object with a single fresh
        /// DeadmanAI at full HP.
        /// </summary>
        [Theory]
        [InlineData(1)]
        [InlineData(4)]
        public void AKilledMonsterLeavesThePoolAndItsObjectComesBackAsANewMonster(int _id)
        {
            Run();
            // The waves held, as while a screen is open.
            GameProp.Inst.isUpdate = false;
            DeadmanAI monster = MapManager.Inst.CreatDeadmanAI(Hero.transform.position + new Vector3(6, 0, 0), _id, 1f);
            GameObject obj = monster.gameObject;
            FrameDriver.Step();
            // Exactly MaxHp of damage kills it. It leaves the pool at once, so GetAtkAI(0) finds
            // no target.
            monster.HPControl(-monster.MaxHp);
            Assert.DoesNotContain(monster, InteractionManager.Inst.PlayerObjsPool);
            Assert.Null(InteractionManager.Inst.GetAtkAI(0));
            // Within 120 frames the object goes inactive and has no DeadmanAI left.
            StepUntil(() => !obj.activeSelf, 120);
            Assert.Null(obj.GetComponent<DeadmanAI>());

            DeadmanAI again = MapManager.Inst.CreatDeadmanAI(Hero.transform.position + new Vector3(6, 0, 0), _id, 1f);
            // The new monster reuses the dead one's GameObject.
            Assert.Same(obj, again.gameObject);
            FrameDriver.Steps(30);
            Assert.True(obj.activeSelf);
            // Only one DeadmanAI is on the reused object.
            Assert.Single(obj.GetComponents<DeadmanAI>());
            Assert.Equal(again.MaxHp, again.HP);
            Assert.Contains(again, InteractionManager.Inst.PlayerObjsPool);
            Assert.Empty(FrameDriver.Errors);
        }

        [Theory]
        [InlineData(AtkFunction.hpMax, "fire", "mater")]
        [InlineData(AtkFunction.hpMin, "hurt", "hurt")]
        [InlineData(AtkFunction.lengthMin, "near", "near")]
        public void TheTargetFollowsTheSavedRuleWithinTwiceTheRangeAndTheView(AtkFunction _rule, string _inRange, string _noRange)
        {
            Run();
            Save.SetAtkFunction(_rule);
            Vector3 hero = Hero.body.position;
            var monsters = new Dictionary<string, DeadmanAI>();
            // Each monster is created at the hero, then moved to its offset.
            void Place(string _name, int _id, Vector3 _offset)
            {
                monsters[_name] = MapManager.Inst.CreatDeadmanAI(hero, _id, 1f);
                monsters[_name].transform.position = hero + _offset;
            }
            // With GetAtkAI(4), twice the range is 8. Near (3), hurt (5) and fire (6) are within
            // it, while mater (12) and the boss, past the view, are not.
            Place("near", 1, new Vector3(3, 0, 0));
            Place("hurt", 1, new Vector3(0, 0, 5));
            Place("fire", 2, new Vector3(-6, 0, 0));
            // Beyond twice the range 4, then beyond the view.
            Place("mater", 3, new Vector3(0, 0, -12));
            Place("boss", 6, new Vector3(MainGameProp.Inst.view + 1, 0, 0));
            // Only "hurt" is damaged, so the hpMin rule picks it.
            monsters["hurt"].HPControl(-40);

            // GetAtkAI also sets Hero.targetAI to the monster it picks.
            Assert.Same(monsters[_inRange], InteractionManager.Inst.GetAtkAI(4));
            Assert.Same(monsters[_inRange], Hero.targetAI);
            // With 0, every monster within the view counts, so hpMax reaches mater at 12 but still
            // not the boss.
            Assert.Same(monsters[_noRange], InteractionManager.Inst.GetAtkAI(0));
        }

        /// <summary>
        /// Checks the hero's damage rules in order: full invincibility, one-hit flash
        /// invincibility, a sure dodge, and damage reduction from power with a floor of 1.
        /// </summary>
        [Fact]
        public void HitsOnTheHeroObeyInvincibilityDodgeAndTheDamageFloor()
        {
            Run();
            PlayerAI hero = Hero;
            float hp = hero.HP;

            hero.AddBuffComeRoleAI(Buffer.invincible);
            // Under invincibility, HPControl reports 0 taken.
            Assert.Equal(0, hero.HPControl(-50));
            Assert.Equal(hp, hero.HP);
            hero.RemoveBuffer(Buffer.invincible);
            // Flash invincibility takes one hit only.
            hero.AddBuffComeRoleAI(Buffer.flash_invincible);
            hero.HPControl(-50);
            Assert.Equal(hp, hero.HP);
            Assert.DoesNotContain(Buffer.flash_invincible, hero.bufferList);
            hero.HPControl(-50);
            Assert.Equal(hp - 50, hero.HP);

            // A sure dodge turns hits away, but not damage over time.
            hero.dodge = 1;
            hero.HPControl(-50);
            Assert.Equal(hp - 50, hero.HP);
            // The third argument marks damage over time, which dodge does not stop.
            hero.HPControl(-50, false, true);
            Assert.Equal(hp - 100, hero.HP);
            hero.dodge = 0;

            // Strength halves the damage taken; at least 1 gets through; damage over time is not reduced.
            hero.Upgrade(new List<int> { 50, 0, 0 });
            Assert.Equal(0.5f, hero.DamageReduce, 3);
            hp = hero.HP;
            hero.HPControl(-40);
            Assert.Equal(hp - 20, hero.HP);
            hero.HPControl(-1);
            Assert.Equal(hp - 21, hero.HP);
            hero.HPControl(-40, false, true);
            Assert.Equal(hp - 61, hero.HP);
        }

        /// <summary>
        /// Each factor is the walk speed relative to SpeedMax. Two slows multiply: 0.5 × 0.3 =
        /// 0.15.
        /// </summary>
        [Theory]
        [InlineData(0.5f, Buffer.iceslow)]
        [InlineData(0.3f, Buffer.cobweb)]
        [InlineData(0.3f, Buffer.cobwebEX)]
        [InlineData(0.5f, Buffer.venomWater)]
        [InlineData(1.3f, Buffer.hareUp)]
        [InlineData(0.8f, Buffer.water)]
        [InlineData(0.6f, Buffer.dirtywater)]
        [InlineData(1.2f, Buffer.poet)]
        [InlineData(0.85f, Buffer.smoke_down)]
        [InlineData(0.15f, Buffer.iceslow, Buffer.cobweb)]
        public void BuffsScaleTheHerosWalkUntilRemoved(float _factor, params Buffer[] _buffs)
        {
            UIGame ui = Run();
            foreach (Buffer buff in _buffs)
            {
                Hero.AddBuffComeRoleAI(buff);
            }
            Vector3 start = Hero.transform.position;
            Walk(ui, new Vector2(100, 0), 15);
            // Distance is SpeedMax × factor × 0.5 seconds. For example, hareUp gives 0.65 ×
            // SpeedMax.
            Assert.Equal(Hero.SpeedMax * _factor * 15 / 30f, Vector3.Distance(start, Hero.transform.position), 0.01f);

            foreach (Buffer buff in _buffs)
            {
                Hero.RemoveBuffer(buff);
            }
            // Once all the buffs are removed, speed is back to SpeedMax.
            Assert.Equal(Hero.SpeedMax, Hero.speed);
            Assert.Empty(FrameDriver.Errors);
        }

        /// <summary>
        /// Roles 1 and 2 both learn skill 40 at birth. Checks that it sits in skillList at the
        /// index recorded for it, with the basic attack still at index 0.
        /// </summary>
        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void TheHerosPassiveLearnedAtBirthKeepsItsSkillInTheList(int _role)
        {
            // The hero and the knight learn skill 40 at birth, next to the basic attack.
            StartCity();
            // The role is set before the start button, so the run spawns that hero.
            Save.SetRoleID(_role);
            Click(Shown<UIMain>(), "gameBtu/startGameBtu");
            StepUntil(() => Shown<UILoading>() == null);
            // The skillBase entry for id 40 must be the same object found at the index stored
            // under indexList.
            SkillBase _passive = Hero.GetDict<SkillBase>(40, PlayerDictType.skillBase);
            Assert.IsType<GeneralAttack>(Hero.skillList[0]);
            Assert.Same(_passive, Hero.skillList[Hero.GetDict<int>(40, PlayerDictType.indexList)]);
        }
    }
}
