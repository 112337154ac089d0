/*
 * In-battle pause panel that pauses the game while shown. It lets the player switch music, sound
 * effects and attack mode, each saved through ReadAndWriteFiles, or exit to the City scene after a
 * confirmation box. OnLoad wires the controls once, OnShow silently re-syncs the toggles from
 * saved values, and OnHide resumes the game.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIGamePause : UIBase
{
    GameObject returnBox;//退出确认

    Toggle audioMusic;
    Toggle audioEffect;
    public override UILayer Layer { get { return UILayer.Back; } }//层级，必要内容
    protected override void OnLoad()//初始化函数，在这个函数里面加载控件和元件
    {
        audioMusic = GetComponent<Toggle>("MusicToggle");
        // These values are set before the listeners are added below, so they trigger no save.
        audioMusic.isOn = ReadAndWriteFiles.Inst.AudioMusic == 1;
        audioEffect = GetComponent<Toggle>("SoundEffectToggle");
        audioEffect.isOn = ReadAndWriteFiles.Inst.AudioEffect == 1;

        //音乐开关
        GetComponent<Toggle>("MusicToggle").onValueChanged.AddListener(OnClickMusicToggle);

        //音效
        GetComponent<Toggle>("SoundEffectToggle").onValueChanged.AddListener(OnClickSoundEffectToggle);

        //关闭窗口
        GetComponent<Button>("UISettingPanel_CloseBtn").onClick.AddListener(() => {
            UIManager.Hide<UIGamePause>();

        });


        returnBox = transform.Find("returnBox").gameObject;

        //攻击模式设置
        int _i = 0;
        foreach (Transform item in transform.Find("SetAttackMode"))
        {
            Toggle toggle = item.GetComponent<Toggle>();
            // A copy is made on each pass so that each listener keeps its own mode index instead
            // of the final counter value.
            int i = _i;
            toggle.onValueChanged.AddListener((bool a) => {
                AtkFunctionThis((AtkFunction)i);
            });
 
            // Setting isOn here can run the listener just added; AtkFunctionThis ignores toggles
            // that are switched off.
            if (_i == ((int)ReadAndWriteFiles.Inst.AtkFunction))
            {
                toggle.isOn = true;
            }
            else
            {
                toggle.isOn = false;
            }
            _i++;
        }

        //返回
        GetComponent<Button>("continueBtu").onClick.AddListener(() => {
            UIManager.Hide<UIGamePause>();
            MainGameProp.Inst.CreatAudio("2");
        });

        //退出
        GetComponent<Button>("returnBtu").onClick.AddListener(() => {
            ReturnBox(true);
        });
        //取消
        GetComponent<Button>("returnBox/cancelBtu").onClick.AddListener(() => {
            ReturnBox(false);
        });
        //确认退出
        GetComponent<Button>("returnBox/ensureBtu").onClick.AddListener(ExitGame);



    }

    void AtkFunctionThis(AtkFunction _atk)
    {
        // Toggles are looked up as AttackMode1, AttackMode2 and so on, so mode 0 maps to
        // AttackMode1.
        Toggle toggle = transform.Find("SetAttackMode/AttackMode" + ((int)_atk + 1) ).GetComponent<Toggle>();

        // The listener fires on any change, including a switch to off; only the toggle switched on
        // saves its mode.
        if (!toggle.isOn)
        {
            return;
        }

        ReadAndWriteFiles.Inst.SetAtkFunction(_atk);
    }

    //切换音乐
    void OnClickMusicToggle(bool b)
    {
        // Saved as 1 for on and 0 for off, which matches the == 1 checks used when it is read
        // back.
        ReadAndWriteFiles.Inst.SetAudioMusic(Convert.ToInt32(b));
        audioMusic.isOn = b;
        AudioManager.Inst.ControlAllMusic(b);
        Debug.Log("音乐");
    }

    //切换音效
    void OnClickSoundEffectToggle(bool b)
    {
        ReadAndWriteFiles.Inst.SetAudioEffect(Convert.ToInt32(b));
        audioEffect.isOn = b;
        AudioManager.Inst.ControlAllEffect(b);
        Debug.Log("音效");
    }

    /// <summary>
    /// 确定退出
    /// </summary>
    void ExitGame()
    {
        MainGameProp.Inst.CreatAudio("2");
        // The game panel is hidden and the battle is ended before the City scene loads. Hiding
        // this panel last runs OnHide, which unpauses.
        UIManager.Hide<UIGame>();
        GameProp.Inst.ExitGame();
        UIManager.Show<UILoading>("City");
        UIManager.Hide<UIGamePause>();
    }

    void OnClick()
    {

    }

    void ReturnBox(bool _isOpen)
    {
        MainGameProp.Inst.CreatAudio("2");
        returnBox.SetActive(_isOpen);
    }

    protected override void OnFixedUpdate()
    {

    }


    protected override void OnShow(params object[] paramObjects)//每次显示这个面板时调用的函数
    {
        GameProp.Inst.isUpdate = false;
        // The settings may have changed since OnLoad (UI_CitySetting): show the saved ones.
        audioMusic.SetIsOnWithoutNotify(ReadAndWriteFiles.Inst.AudioMusic == 1);
        audioEffect.SetIsOnWithoutNotify(ReadAndWriteFiles.Inst.AudioEffect == 1);
        // A child's sibling index must equal its AttackMode value for the right toggle to show as
        // selected.
        foreach (Transform child in transform.Find("SetAttackMode"))
        {
            child.GetComponent<Toggle>().SetIsOnWithoutNotify(child.GetSiblingIndex() == (int)ReadAndWriteFiles.Inst.AtkFunction);
        }
        returnBox.SetActive(false);
        GameProp.Inst.OnPause(true);

    }

    protected override void OnHide()//面板隐藏时调用的函数
    {
        GameProp.Inst.isUpdate = true;
        GameProp.Inst.OnPause(false);
    }
}
