using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.PlayerLoop;
using Xunit;
using static Tests.TestGame;

namespace Tests
{
    /// <summary>
    /// Skills in a run: a hero's skill cast from its HUD slot, the rules of the skill state machine,
    /// a monster's skill on the hero, a passive's buff, and every skill id of the tables run from
    /// its release to its end.
    /// </summary>
    public class SkillTests
    {
        /// <summary>
        /// A run with its start closed; the waves are held back (as a shown panel holds them), so
        /// only the monsters a test makes are there.
        /// </summary>
        static void StartFight()
        {
            StartRun();
            CloseRunStart();
            GameProp.Inst.isUpdate = false;
        }

        static DeadmanAI Spawn(int _id, Vector3 _offset)
        {
            DeadmanAI _monster = MapManager.Inst.CreatDeadmanAI(Hero.transform.position + _offset, _id, 1f);
            FrameDriver.Step();
            return _monster;
        }

        /// <summary>Learns an active skill into a HUD slot, as a level-up does.</summary>
        static SkillBase Learn(int _id, int _slot)
        {
            Hero.AddSkill(_id, _slot);
            return Hero.GetDict<SkillBase>(_id, PlayerDictType.skillBase);
        }

        /// <summary>A monster's castable skill of that id.</summary>
        static SkillBase MonsterSkill(DeadmanAI _monster, int _id) => _monster.skillList.First(s => s.skillID == _id && s.Skillenum == skillEnum.deadman);

        /// <summary>Presses a HUD skill slot and lets go, as the event system sends it.</summary>
        static void PressSlot(int _slot)
        {
            UIPointerListener _button = Shown<UIGame>().Find("skill/" + _slot).GetComponent<UIPointerListener>();
            PointerEventData _data = new PointerEventData { position = _button.transform.position };
            _button.OnPointerDown(_data);
            _button.OnPointerUp(_data);
        }

        [Fact]
        public void TheHeroCastsASkillFromItsSlotOnAMonster()
        {
            StartFight();
            DeadmanAI _slime = Spawn(1, new Vector3(0, 0, 4));
            RoleSkill _row = RoleSkillReader.Lookup(57);
            SkillBase _thunder = Learn(57, 1);
            float _mp = Hero.MP;

            PressSlot(1);
            Assert.Equal(_mp - _row.expend, Hero.MP);
            Assert.True(_thunder.DetectionState());
            Assert.False(_thunder.isCanClick);
            Assert.True(Hero.isRigidity);

            StepUntil(() => !_thunder.DetectionState());
            Assert.True(_slime.HP < _slime.MaxHp);
            Assert.False(Hero.isRigidity);
            Assert.False(_thunder.isCanClick);
            StepUntil(() => _thunder.isCanClick, (int)(_row.CD * 30) + 5);
        }

        [Fact]
        public void AReleaseIsRefusedInItsCooldownAndWithoutMana()
        {
            StartFight();
            DeadmanAI _slime = Spawn(1, new Vector3(0, 0, 4));
            SkillBase _thunder = Learn(57, 1);
            PressSlot(1);
            StepUntil(() => !_thunder.DetectionState());
            float _mp = Hero.MP, _hp = _slime.HP;

            PressSlot(1);
            Assert.False(_thunder.DetectionState());
            FrameDriver.Steps(30);
            Assert.True(Hero.MP >= _mp);
            Assert.Equal(_hp, _slime.HP);

            StepUntil(() => _thunder.isCanClick, 300);
            Hero.MPControl(-Hero.MP);
            PressSlot(1);
            Assert.False(_thunder.DetectionState());
            Assert.True(_thunder.isCanClick);
        }

        [Fact]
        public void AReleaseBeyondTheSkillsRangeIsRefusedAndSpendsNothing()
        {
            StartFight();
            SkillBase _snow = Learn(56, 1);
            SkillBase _basic = Hero.skillList[0];
            DeadmanAI _slime = Spawn(1, new Vector3(0, 0, _snow.range * 1.5f));
            float _mp = Hero.MP;

            PressSlot(1);
            Assert.False(_snow.DetectionState());
            Assert.Equal(_mp, Hero.MP);
            Assert.True(_snow.isCanClick);

            // Released in range; in the wind-up the target walks beyond the basic attack's reach,
            // which the HUD tints last every frame: the skill keeps its target and the ball hits.
            _slime.transform.position = Hero.transform.position + new Vector3(0, 0, _snow.range * 0.9f);
            PressSlot(1);
            Assert.True(Hero.MP < _mp);
            FrameDriver.Step();
            _slime.transform.position = Hero.transform.position + new Vector3(0, 0, _basic.range * 2.2f);
            StepUntil(() => _slime.HP < _slime.MaxHp, 300);
        }

        [Fact]
        public void TheBasicAttackWalksToItsTargetAndBreaksWhenTheTargetIsLost()
        {
            StartFight();
            SkillBase _basic = Hero.skillList[0];
            DeadmanAI _slime = Spawn(1, new Vector3(0, 0, _basic.range * 1.6f));
            Vector3 _start = Hero.body.position;

            // Out of range: the hero walks to the target, and strikes once it is in range.
            PressSlot(0);
            Assert.True(_basic.DetectionState());
            FrameDriver.Step();
            Assert.True(Hero.body.position.z > _start.z);
            Assert.Equal(_slime.MaxHp, _slime.HP);
            StepUntil(() => _slime.HP < _slime.MaxHp, 120);
            Assert.True(Vector3.Distance(Hero.body.position, _slime.body.position) < _basic.range);

            // Walking to a target that dies on the way breaks the attack, and the hero stops: the
            // HUD, tinting a ready skill's slot, finds no living target any more.
            Learn(57, 1);
            StepUntil(() => _basic.isCanClick && !Hero.isRigidity, 120);
            DeadmanAI _other = Spawn(1, new Vector3(0, 0, -_basic.range * 1.8f));
            _slime.HPControl(-1000000);
            PressSlot(0);
            Assert.True(_basic.DetectionState());
            _other.HPControl(-1000000);
            StepUntil(() => !_basic.DetectionState(), 5);
            Vector3 _stop = Hero.body.position;
            FrameDriver.Steps(10);
            Assert.Equal(_stop, Hero.body.position);
        }

        [Fact]
        public void TheHeroRecoversWhileAProjectileFliesAndTheSkillEndsWhenItLands()
        {
            StartFight();
            DeadmanAI _slime = Spawn(1, new Vector3(0, 0, -7));
            SkillBase _knife = Learn(26, 1);

            PressSlot(1);
            Assert.True(Hero.isRigidity);
            StepUntil(() => !Hero.isRigidity, 60);
            Assert.True(_knife.DetectionState());
            Assert.Equal(_slime.MaxHp, _slime.HP);

            StepUntil(() => !_knife.DetectionState(), 120);
            Assert.True(_slime.HP < _slime.MaxHp);
        }

        [Fact]
        public void AMonsterCastsItsSkillOnTheHeroBehindItsCastBar()
        {
            StartFight();
            DeadmanAI _slime = Spawn(1, new Vector3(0, 0, 2));
            SkillBase _venom = _slime.skillList.First(s => s is Venom);
            GameObject _bar = _slime.VertexUI.Find("amount").gameObject;

            StepUntil(() => _venom.DetectionState(), 150);
            Assert.True(_bar.activeSelf);
            float _hp = Hero.HP;
            StepUntil(() => !_venom.DetectionStateDeadman(), 150);
            Assert.False(_bar.activeSelf);
            Assert.Equal(_hp - (int)(_slime.ATK * MonsterSkillReader.Lookup(18).DamageMagnification), Hero.HP);
        }

        [Fact]
        public void APassiveSkillWorksByItsBuffFromTheMomentItIsLearned()
        {
            StartFight();
            GeneralAttack _basic = (GeneralAttack)Hero.skillList[0];
            float _reach = _basic.AtkRange;

            SkillBase _windSword = Learn(45, -1);
            Assert.Contains(Buffer.windsword, Hero.bufferList);
            Assert.False(_windSword.isCanClick);
            Assert.False(_windSword.DetectionState());
            Assert.Equal(_reach + RoleSkillReader.Lookup(45).atkFx, _basic.AtkRange, 3);
        }

        public static IEnumerable<object[]> SkillIds()
        {
            RoleSkillReader.Lookup(1);
            MonsterSkillReader.Lookup(1);
            for (int i = 1; i <= RoleSkillReader.dataCount; i++) yield return new object[] { "RoleSkill", i };
            for (int i = 1; i <= MonsterSkillReader.dataCount; i++) yield return new object[] { "MonsterSkill", i };
        }

        /// <summary>
        /// A hero's active skill is cast from slot 1 at a monster in front; a passive is learned and
        /// works for three seconds. A monster skill is cast by a monster that carries it (passives
        /// work, death skills go off at its death), then the monster is killed and its skills end.
        /// </summary>
        [Theory]
        [MemberData(nameof(SkillIds))]
        public void EverySkillIdMakesItsClassAndRunsFromReleaseToItsEnd(string _table, int _id)
        {
            StartFight();
            if (_table == "RoleSkill")
            {
                Spawn(4, new Vector3(0, 0, 1.5f));
                bool _isActive = RoleSkillReader.Lookup(_id).isInitiative == 0;
                if (!Hero.PlayerSkillDict.ContainsKey(_id))
                {
                    Hero.AddSkill(_id, _isActive ? 1 : -1);
                }
                SkillBase _skill = Hero.GetDict<SkillBase>(_id, PlayerDictType.skillBase);
                if (_isActive)
                {
                    PressSlot(1);
                    Assert.True(_skill.DetectionState());
                    StepUntil(() => !_skill.DetectionState(), 900);
                    Assert.False(Hero.isRigidity);
                }
                else
                {
                    FrameDriver.Steps(90);
                }
            }
            else
            {
                Deadman _carrier = Enumerable.Range(1, 99).Select(i => DeadmanReader.Lookup(i))
                    .First(d => d != null && PublicFunction.SplitStringToInt(d.skillList).Contains(_id));
                DeadmanAI _monster = Spawn(_carrier.ID, new Vector3(0, 0, 2.5f));
                SkillBase _skill = _monster.skillList.First(s => s.skillID == _id && s.Skillenum != skillEnum.deadmanBasics);
                if (_skill.Skillenum == skillEnum.deadman)
                {
                    _skill.ReleaseSkill();
                    Assert.True(_skill.DetectionState());
                    StepUntil(() => !_skill.DetectionStateDeadman(), 900);
                }
                else
                {
                    FrameDriver.Steps(90);
                }
                _monster.HPControl(-1000000);
                StepUntil(() => _monster == null, 300);
            }
            Assert.Empty(FrameDriver.Errors);
        }

        [Fact]
        public void DragonTeethStrikeTheMonstersCloseInFrontThenThoseBehind()
        {
            StartFight();
            DeadmanAI _front = Spawn(1, new Vector3(0, 0, 2));
            DeadmanAI _far = Spawn(1, new Vector3(0, 0, 8));
            DeadmanAI _behind = Spawn(1, new Vector3(0, 0, -3));
            SkillBase _teeth = Learn(16, 1);

            PressSlot(1);
            StepUntil(() => !_teeth.DetectionState(), 60);
            Assert.True(_front.HP < _front.MaxHp);
            Assert.Equal(_far.MaxHp, _far.HP);
            Assert.Equal(_behind.MaxHp, _behind.HP);

            // The next cast strikes behind the hero.
            Alive.ForEach(m => m.HPControl(-1000000));
            StepUntil(() => _teeth.isCanClick, 300);
            _front = Spawn(1, new Vector3(0, 0, 2));
            _behind = Spawn(1, new Vector3(0, 0, -3));
            PressSlot(1);
            StepUntil(() => !_teeth.DetectionState(), 60);
            Assert.Equal(_front.MaxHp, _front.HP);
            Assert.True(_behind.HP < _behind.MaxHp);
        }

        [Fact]
        public void TramplesStunEndsWhileTheHerosCloneStandsInIt()
        {
            StartFight();
            DeadmanAI _slime = Spawn(1, new Vector3(0, 0, 1.5f));
            SkillBase _copy = Learn(22, 1);
            SkillBase _trample = Learn(58, 2);
            PressSlot(1);
            StepUntil(() => !_copy.DetectionState() && !Hero.isRigidity, 60);
            ClonedAI _clone = InteractionManager.Inst.PlayerObjsPool.OfType<ClonedAI>().Single();

            PressSlot(2);
            StepUntil(() => _slime.bufferList.Contains(Buffer.vertigo), 30);
            // The stun ends two seconds after the stomp, on all it reached.
            StepUntil(() => !_trample.DetectionState(), 120);
            Assert.DoesNotContain(Buffer.vertigo, _slime.bufferList);
            Assert.DoesNotContain(Buffer.vertigo, _clone.bufferList);
        }

        /// <summary>
        /// BrokenSin and FireballBig: a fireball cast after a second's hold, at 60 frames a second,
        /// overlaps a monster on its way for two frames and hits it once. When the hero dies with the
        /// fireball in flight, the hero leaves the pool and the monster stands at its index 0: it is
        /// still hit.
        /// </summary>
        [Theory]
        [InlineData(7, false)]
        [InlineData(21, false)]
        [InlineData(7, true)]
        [InlineData(21, true)]
        public void AFireballHitsEachMonsterOnItsWayOncePerCast(int _id, bool _heroDies)
        {
            StartFight();
            Learn(_id, 1);
            UIPointerListener _button = Shown<UIGame>().Find("skill/1").GetComponent<UIPointerListener>();
            PointerEventData _data = new PointerEventData { position = _button.transform.position };
            _button.OnPointerDown(_data);
            Steps(30);
            DeadmanAI _pig = Spawn(4, new Vector3(0, 0, 3));
            _button.OnPointerUp(_data);
            if (_heroDies)
            {
                Hero.HPControl(-1000000);
                Assert.Equal(_pig, InteractionManager.Inst.PlayerObjsPool[0]);
            }

            List<float> _hps = new List<float> { _pig.HP };
            for (int i = 0; i < 90; i++)
            {
                FrameDriver.Step(1 / 60f);
                if (_pig.HP != _hps.Last()) { _hps.Add(_pig.HP); }
            }
            Assert.Empty(FrameDriver.Errors);
            Assert.Equal(2, _hps.Count);
        }

        /// <summary>
        /// Charge hits each monster in its way once per cast, told apart by the monster itself: the two
        /// slimes a slime boss splits into stand on one spot and both are hit.
        /// </summary>
        [Fact]
        public void ChargeHitsBothSlimesThatStandOnOneSpot()
        {
            StartFight();
            Spawn(6, new Vector3(0, 0, 1.5f)).HPControl(-1000000);
            FrameDriver.Step();
            List<DeadmanAI> _slimes = Alive;
            Assert.Equal(2, _slimes.Count);
            Assert.Equal(_slimes[0].body.position, _slimes[1].body.position);
            SkillBase _charge = Learn(9, 1);

            PressSlot(1);
            StepUntil(() => !_charge.DetectionState(), 60);
            Assert.All(_slimes, s => Assert.True(s.HP < s.MaxHp));
        }

        /// <summary>
        /// LeftStrike strikes the left, then the right, and its slot shows the side of the next cast.
        /// </summary>
        [Fact]
        public void LeftStrikeAlternatesSidesAndItsSlotShowsTheNextOne()
        {
            StartFight();
            SkillBase _strike = Learn(32, 1);
            DeadmanAI _pig = Spawn(4, new Vector3(0, 0, 3));
            foreach (string _next in new[] { "右", "左" })
            {
                // The monster on the hero's right as the strike is cast.
                _pig.transform.position = Hero.body.position + new Vector3(1.5f, 0, 0);
                float _hp = _pig.HP;
                PressSlot(1);
                StepUntil(() => !_strike.DetectionState(), 60);
                Assert.Equal(_next == "左", _pig.HP < _hp);
                Assert.Equal(_next, TextAt(Shown<UIGame>(), "skill/1/dir"));
                StepUntil(() => _strike.isCanClick, 300);
            }
        }

        /// <summary>
        /// A monster skill whose shots (bullets, balls, webs) outlive its recovery waits for them
        /// and is then idle again: the boss's bullet ring and the skills built the same way.
        /// </summary>
        [Theory]
        [InlineData(10, 17)]
        [InlineData(9, 15)]
        [InlineData(9, 14)]
        [InlineData(6, 8)]
        [InlineData(7, 2)]
        [InlineData(8, 3)]
        [InlineData(10, 5)]
        public void AMonsterSkillIsIdleAgainOnceItsShotsAreGone(int _monsterId, int _skillId)
        {
            StartFight();
            DeadmanAI _monster = Spawn(_monsterId, new Vector3(0, 0, 2.5f));
            SkillBase _skill = MonsterSkill(_monster, _skillId);
            _skill.ReleaseSkill();
            StepUntil(() => !_skill.DetectionState(), 450);
            Assert.True(Hero.HP > 0);
        }

        /// <summary>
        /// A monster skill broken in the wind-up of its first cast (its monster dies) has taken
        /// nothing from the pool and returns nothing to it.
        /// </summary>
        [Theory]
        [InlineData(11, 16)]
        [InlineData(4, 21)]
        [InlineData(10, 5)]
        public void AMonsterSkillBrokenInItsFirstWindUpReturnsNothingToThePool(int _monsterId, int _skillId)
        {
            StartFight();
            DeadmanAI _monster = Spawn(_monsterId, new Vector3(0, 0, 2.5f));
            SkillBase _skill = MonsterSkill(_monster, _skillId);
            _skill.ReleaseSkill();
            Steps(1);
            _monster.HPControl(-1000000);
            Assert.False(_skill.DetectionState());
            Steps(1);
        }

        /// <summary>
        /// A monster's bolt or dash effect goes back to the pool when its cast ends; a later cast
        /// broken in its wind-up (its monster dies) leaves it alone, though another monster of its
        /// kind may hold it by then. The monsters cast as their AI chooses.
        /// </summary>
        [Theory]
        [InlineData(11, 16, "ball3")]
        [InlineData(4, 21, "tuxi")]
        public void AMonsterSkillBrokenInALaterWindUpLeavesItsLastEffectToItsNewHolder(int _monsterId, int _skillId, string _effect)
        {
            StartFight();
            GameObject Held() => FrameDriver.Roots.SelectMany(r => r.GetComponentsInChildren<Transform>(true))
                .Select(t => t.gameObject).FirstOrDefault(g => g.name == _effect && g.activeSelf);

            DeadmanAI _first = Spawn(_monsterId, new Vector3(2.5f, 0, 0));
            SkillBase _skill = MonsterSkill(_first, _skillId);
            StepUntil(() => _skill.DetectionState(), 600);
            StepUntil(() => !_skill.DetectionState(), 300);
            Assert.Null(Held());

            Spawn(_monsterId, new Vector3(-2.5f, 0, 0));
            StepUntil(() => Held() != null && !_skill.DetectionState(), 600);
            GameObject _held = Held();
            _skill.ReleaseSkill();
            _first.HPControl(-1000000);
            Assert.True(_held.activeSelf);
            Steps(1);
        }

        /// <summary>
        /// A single-target skill (Execute, Ignite, Dragon Sword and the others that take the
        /// hero's target when the cast ends) is cast at a monster; in the wind-up the monster dies
        /// and a tap on the basic attack finds no other, so the hero has no target when the cast
        /// ends: the skill lands nothing and the hero recovers.
        /// </summary>
        [Theory]
        [InlineData(19)]
        [InlineData(2)]
        [InlineData(15)]
        [InlineData(3)]
        [InlineData(11)]
        [InlineData(14)]
        [InlineData(17)]
        [InlineData(29)]
        [InlineData(33)]
        [InlineData(55)]
        [InlineData(56)]
        public void ASkillWhoseTargetIsLostInTheWindUpEndsWithoutAHit(int _id)
        {
            StartFight();
            SkillBase _skill = Learn(_id, 1);
            DeadmanAI _slime = Spawn(1, new Vector3(0, 0, 2));

            PressSlot(1);
            Assert.True(_skill.DetectionState());
            Steps(1);
            _slime.HPControl(-1000000);
            PressSlot(0);
            Assert.Null(Hero.targetAI);
            StepUntil(() => !_skill.DetectionState(), 120);
            Assert.False(Hero.isRigidity);
        }

        /// <summary>
        /// Snake venom cast again on a poisoned monster (an event's agility has cut the cooldown
        /// below the poison's time) restarts the poison; when it runs out, no poison effect is
        /// left on the monster.
        /// </summary>
        [Fact]
        public void SnakeVenomCastAgainOnAPoisonedMonsterLeavesNoEffectWhenItEnds()
        {
            StartFight();
            GameProp.Inst.GetAward("addAgility;30");
            SkillBase _venom = Learn(14, 1);
            DeadmanAI _monster = Spawn(4, new Vector3(0, 0, 3));
            Transform _effect = _monster.body.Find("effect");
            int Venoms() => _effect.Cast<Transform>().Count(t => t.name == "shedu" && t.gameObject.activeSelf);

            PressSlot(1);
            StepUntil(() => _monster.bufferList.Contains(Buffer.snake), 30);
            StepUntil(() => _venom.isCanClick, 300);
            Assert.Contains(Buffer.snake, _monster.bufferList);
            PressSlot(1);
            Assert.True(_venom.DetectionState());
            StepUntil(() => !_venom.DetectionState(), 300);
            Assert.DoesNotContain(Buffer.snake, _monster.bufferList);
            Assert.Equal(0, Venoms());
        }

        /// <summary>
        /// A snowball that lands slows its target for the skill's duration, and then the skill
        /// ends; a second ball thrown while the first one's slow lasts (an event's agility has cut
        /// the cooldown) flies on and lands too.
        /// </summary>
        [Fact]
        public void ASnowballThrownWhileTheLastOnesSlowLastsLandsToo()
        {
            StartFight();
            GameProp.Inst.GetAward("addAgility;50");
            SkillBase _snow = Learn(56, 1);
            DeadmanAI _monster = Spawn(4, new Vector3(0, 0, 6));

            PressSlot(1);
            StepUntil(() => _monster.HP < _monster.MaxHp, 60);
            float _hp = _monster.HP;
            StepUntil(() => _snow.isCanClick, 300);
            Assert.Contains(Buffer.iceslow, _monster.bufferList);
            PressSlot(1);
            Assert.True(_snow.DetectionState());
            StepUntil(() => _monster.HP < _hp, 60);
            StepUntil(() => !_snow.DetectionState(), 300);
            Assert.DoesNotContain(Buffer.iceslow, _monster.bufferList);
        }
    }
}
