/*
 * Drives the city screens the way a player would: each test starts a city, opens one screen from a
 * UIMain button, presses its buttons and sets its toggles, and then checks Save, the texts shown
 * and whether the screen is still up. Where an earlier choice must survive, the test starts the
 * city again with StartCity(false) and reads the choice back from the reopened screen.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.PlayerLoop;
using UnityEngine.UI;
using Xunit;
using static Tests.TestGame;

namespace Tests
{
    /// <summary>
    /// The city screens, each opened from UIMain and used through its own buttons and toggles.
    /// </summary>
    public class CityScreensTests
    {
        /// <summary>
        /// Clicks a button path under the main screen and runs one frame so the screen can appear.
        /// The test fails unless a screen of type T is then shown, and that shown instance is
        /// returned.
        /// </summary>
        static T Open<T>(UIMain _main, string _button) where T : UIBase
        {
            Click(_main, _button);
            Steps(1);
            Assert.NotNull(Shown<T>());
            return Shown<T>();
        }

        [Fact]
        public void SettingsAreSavedReachTheAudioAndAreReadBack()
        {
            UIMain main = StartCity();
            var setting = Open<UI_CitySetting>(main, "gameBtu/SettingBtn");
            // Setting isOn goes through the stub Toggle's setter, so onValueChanged listeners run
            // as they would on a player's click.
            setting.GetComponent<Toggle>("MusicToggle").isOn = false;
            setting.GetComponent<Toggle>("SoundEffectToggle").isOn = false;
            setting.GetComponent<Toggle>("SetAttackMode/AttackMode1").isOn = true;
            // The chosen mode cannot be switched off: its group keeps one on.
            setting.GetComponent<Toggle>("SetAttackMode/AttackMode1").isOn = false;
            Assert.True(setting.GetComponent<Toggle>("SetAttackMode/AttackMode1").isOn);
            // The city music (clip "1") is muted at once.
            AudioSource music = GameObject.Find("Audio").GetComponentsInChildren<AudioSource>().First(a => a.name == "1");
            Assert.True(music.mute);
            // The test expects AttackMode1 to be stored as AtkFunction.hpMax.
            Assert.Equal(AtkFunction.hpMax, Save.AtkFunction);
            // No store app here: the rate button only logs it.
            Click(setting, "UISettingPanel_JumpBtn");
            Click(setting, "UISettingPanel_CloseBtn");
            Assert.Null(Shown<UI_CitySetting>());

            // The second start must keep the save, because the asserts below read the earlier
            // choices back from it.
            main = StartCity(false);
            setting = Open<UI_CitySetting>(main, "gameBtu/SettingBtn");
            Assert.False(setting.GetComponent<Toggle>("MusicToggle").isOn);
            Assert.False(setting.GetComponent<Toggle>("SoundEffectToggle").isOn);
            // Toggles are compared in child order under SetAttackMode, so the first of the three
            // is expected on, matching AttackMode1.
            Assert.Equal(new[] { true, false, false }, setting.transform.Find("SetAttackMode").GetComponentsInChildren<Toggle>().Select(t => t.isOn));
            // Turning the music toggle off is expected to store 0 in AudioMusic.
            Assert.Equal(0, Save.AudioMusic);
            Assert.Equal(AtkFunction.hpMax, Save.AtkFunction);

            // Signing out wipes the save: the panel then shows a new player's settings, which the
            // music follows at once.
            Click(setting, "UISettingPanel_UnloginBtn");
            Assert.Null(Shown<UI_CitySetting>());
            Assert.False(GameObject.Find("Audio").GetComponentsInChildren<AudioSource>().First(a => a.name == "1").mute);
            setting = Open<UI_CitySetting>(main, "gameBtu/SettingBtn");
            Assert.True(setting.GetComponent<Toggle>("MusicToggle").isOn);
            // After the save is wiped, a new player's default is the third mode toggle, not the
            // first.
            Assert.Equal(new[] { false, false, true }, setting.transform.Find("SetAttackMode").GetComponentsInChildren<Toggle>().Select(t => t.isOn));
        }

        [Fact]
        public void DailyGoldIsPaidOnlyOnceADay()
        {
            UIMain main = StartCity();
            var addMoney = Open<UI_AddMoney>(main, "moneyBtu");
            Click(addMoney, "addBtu");
            Assert.Equal(500, Save.Gold);
            // Invoking onClick directly skips the interactable check that the stub Button makes in
            // OnPointerClick, so the screen's own listener has to refuse a second payment.
            Assert.False(addMoney.GetComponent<Button>("addBtu").interactable);
            addMoney.GetComponent<Button>("addBtu").onClick.Invoke();
            Click(addMoney, "CloseBtn");
            Assert.Equal("500", TextAt(main, "moneyBtu/Text"));

            // Opened again, and after a restart the same day: nothing more.
            addMoney = Open<UI_AddMoney>(main, "moneyBtu");
            addMoney.GetComponent<Button>("addBtu").onClick.Invoke();
            // The restart falls on the same day, so the claim must still count as made.
            addMoney = Open<UI_AddMoney>(StartCity(false), "moneyBtu");
            Assert.Equal("今日已领取", TextAt(addMoney, "addBtu/TextHint"));
            addMoney.GetComponent<Button>("addBtu").onClick.Invoke();
            Assert.Equal(500, Save.Gold);
        }

        [Fact]
        public void AdRewardsAreCountedToFive()
        {
            var addMoney = Open<UI_AddMoney>(StartCity(), "moneyBtu");
            for (int i = 0; i < 5; i++)
            {
                Click(addMoney, "movieBtu");
            }
            Assert.Equal(1500, Save.Gold);
            Assert.Equal(5, Save.MovieGold);
            Assert.False(addMoney.GetComponent<Button>("movieBtu").interactable);
            Assert.Contains("(5/5)", TextAt(addMoney, "movieBtu/TextHint"));
            // Like the daily button, a sixth ad reward has to be refused by the listener itself,
            // since Invoke bypasses the disabled button.
            addMoney.GetComponent<Button>("movieBtu").onClick.Invoke();
            Assert.Equal(1500, Save.Gold);
            Assert.Equal("1500", TextAt(addMoney, "moneyBtu/Text"));
        }

        [Fact]
        public void StatueUpgradeSpendsItsCostAndIsRefusedWithoutGold()
        {
            UIMain main = StartCity();
            var gods = Open<UI_GodStrengthen>(main, "gameBtu/godStrengthenBtu");
            // While the statue screen is open, the main screen's button group is hidden; closing
            // the screen shows it again.
            Assert.False(main.transform.Find("gameBtu").gameObject.activeSelf);
            Click(gods, "Gods/ground/1/Button");
            Assert.Equal(1, Save.GodLevel[1]);
            Assert.Equal(0, Save.Gold);

            // Opened twice, one click still upgrades once.
            Click(gods, "CloseBtn");
            Assert.True(main.transform.Find("gameBtu").gameObject.activeSelf);
            gods = Open<UI_GodStrengthen>(main, "gameBtu/godStrengthenBtu");
            int cost = (int)GodStatueReader.Lookup(50 + 1).LvCost;
            // Gold was asserted to be 0 just above, so after this the balance is cost + 1000, and
            // paying the upgrade leaves exactly 1000.
            Save.SetGold(cost + 1000);
            Click(gods, "Gods/ground/1/Button");
            Assert.Equal(2, Save.GodLevel[1]);
            Assert.Equal(1000, Save.Gold);
            Assert.Equal("等级 2", TextAt(gods, "Gods/ground/1/Level"));
            Assert.Equal("1000", TextAt(gods, "moneyBtu/Text"));
            Click(gods, "CloseBtn");
            Assert.Equal("1000", TextAt(main, "moneyBtu/Text"));
        }

        [Fact]
        public void HeroIsBoughtAndChosen()
        {
            UIMain main = StartCity();
            var role = Open<UI_ChangeRole>(main, "gameBtu/ChangeRoleBtn");
            Click(role, "allRole/RoleTab/4/Button");
            Assert.True(role.Find("RoleIntroTab/condition/buy").gameObject.activeSelf);
            // Hero 4 is not unlocked yet, so the buy panel is shown, but the balance at this point
            // is too low for the purchase.
            Click(role, "RoleIntroTab/condition/buy/buyBtn");
            Assert.DoesNotContain(4, Save.RoleUnlock);

            Save.SetGold(RoleReader.Lookup(4).unlockNum);
            Click(role, "RoleIntroTab/condition/buy/buyBtn");
            Assert.Contains(4, Save.RoleUnlock);
            Assert.Equal(0, Save.Gold);
            Assert.True(role.Find("RoleIntroTab/condition/unlock").gameObject.activeSelf);
            Click(role, "RoleIntroTab/condition/unlock/RoleChooseBtn");
            Assert.Equal(4, Save.RoleID);
            Assert.Null(Shown<UI_ChangeRole>());
            // UIMain shows the chosen hero only.
            Transform singleRaw = Main.SceneManager.city.transform.Find("SingleRaw");
            // SingleRaw holds singleRaw1 to singleRaw4, and only the entry for the chosen hero 4
            // stays active.
            Assert.Equal(new[] { false, false, false, true }, Enumerable.Range(1, 4).Select(i => singleRaw.Find("singleRaw" + i).gameObject.activeSelf));
        }

        [Fact]
        public void TalentUpgradeSpendsPiecesAndIsRefusedAtLvMax()
        {
            UIMain main = StartCity();
            RoleTalent skill = RoleTalentReader.Lookup(1);
            // The first talent gets Lv1 + Lv2 + 3 pieces. For example, with Lv1 = 10 and Lv2 = 20
            // it gets 33, and the 3 left after reaching LvMax show that the upgrades up to LvMax
            // cost Lv1 + Lv2 in total.
            Save.SetTalentPiecesList((int)(skill.Lv1 + skill.Lv2) + 3, 0);
            var talent = Open<UI_TalentUpgrade>(main, "gameBtu/talentUpgradeBtu");
            // RoleTalent 1 is the talent under ground/0; one click is made for each level from 0
            // up to LvMax.
            for (int level = 0; level < skill.LvMax; level++)
            {
                Click(talent, "ground/0/Button");
            }
            Assert.Equal(skill.LvMax, Save.DowerList[0]);
            Assert.Equal(3, Save.TalentPiecesList[0]);
            Assert.Equal("已满级", TextAt(talent, "ground/0/NumT"));
            // At LvMax, a further click changes neither the level nor the pieces.
            Click(talent, "ground/0/Button");
            Assert.Equal(skill.LvMax, Save.DowerList[0]);
            Assert.Equal(3, Save.TalentPiecesList[0]);

            // Too few pieces: nothing spent.
            Click(talent, "ground/1/Button");
            Assert.Equal(0, Save.DowerList[1]);
            Click(talent, "CloseBtn");
            Assert.True(main.transform.Find("gameBtu").gameObject.activeSelf);
        }
    }
}
