/*
 * Settings panel that binds the music, sound-effect and attack-mode toggles to values saved
 * through ReadAndWriteFiles. OnLoad copies the saved values into the toggles and wires their
 * listeners, and OnShow later syncs them again without firing those listeners. Each change is
 * written back, applied to AudioManager where it applies, and reported to DataManager. The logout
 * button clears PlayerPrefs, reloads data for a fixed account code and notifies the city UI before
 * hiding.
 */
using DG.Tweening;
using Main;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UI_CitySetting : UIBase
{
    Toggle audioMusic;
    Toggle audioEffect;

    public override UILayer Layer
    {
        get
        {
            return UILayer.Back;
        }
    }
    protected override void OnLoad()
    {
        audioMusic = GetComponent<Toggle>("MusicToggle");
        // isOn is set before AddListener, so this first value is not written back as a change.
        audioMusic.isOn = ReadAndWriteFiles.Inst.AudioMusic == 1;
        audioEffect = GetComponent<Toggle>("SoundEffectToggle");
        audioEffect.isOn = ReadAndWriteFiles.Inst.AudioEffect == 1;

        GetComponent<Toggle>("MusicToggle").onValueChanged.AddListener(OnClickMusicToggle);
        GetComponent<Toggle>("SoundEffectToggle").onValueChanged.AddListener(OnClickSoundEffectToggle);

        GetComponent<Button>("UISettingPanel_CloseBtn").onClick.AddListener(OnClickCloseBtn);
        GetComponent<Button>("UISettingPanel_JumpBtn").onClick.AddListener(OnClickJumpBtn);
        GetComponent<Button>("UISettingPanel_UnloginBtn").onClick.AddListener(OnClickUnlogin);

        // Child n of SetAttackMode stands for AtkFunction value n; i copies n so each lambda keeps
        // its own index.
        int n = 0;
        foreach (Transform child in transform.Find("SetAttackMode"))
        {
            Toggle toggle = child.GetComponent<Toggle>();
            int i = n;
            // Fires on both on and off changes; AtkFunctionThis saves only when its toggle is now
            // on.
            toggle.onValueChanged.AddListener((bool a) =>
            {
                AtkFunctionThis((AtkFunction)i);
            });
            // The listener is already attached here, so changing isOn can call AtkFunctionThis and
            // save the value that was just read.
            if (n == (int)ReadAndWriteFiles.Inst.AtkFunction)
            {
                toggle.isOn = true;
            }
            else
            {
                toggle.isOn = false;
            }
            n++;
        }
    }

    /// <summary>
    /// Finds the toggle by the name AttackMode(index + 1), so children named AttackMode1,
    /// AttackMode2 and so on must follow the enum order.
    /// </summary>
    void AtkFunctionThis(AtkFunction _atk)
    {
        if (transform.Find("SetAttackMode/AttackMode" + ((int)_atk + 1)).GetComponent<Toggle>().isOn)
        {
            ReadAndWriteFiles.Inst.SetAtkFunction(_atk);
        }
    }
    void OnClickCloseBtn()
    {
        UIManager.Hide<UI_CitySetting>();
    }
    void OnClickMusicToggle(bool b)
    {
        ReadAndWriteFiles.Inst.SetAudioMusic(Convert.ToInt32(b));
        audioMusic.isOn = b;
        AudioManager.Inst.ControlAllMusic(b);
        // Only turning music off records an event; turning it on records none.
        if (!b)
        {
            DataManager.Inst.SetData(DataEventEnum.CloseMusicTime, null);
        }
        Debug.Log("音乐");
    }
    void OnClickSoundEffectToggle(bool b)
    {
        ReadAndWriteFiles.Inst.SetAudioEffect(Convert.ToInt32(b));
        audioEffect.isOn = b;
        AudioManager.Inst.ControlAllEffect(b);
        if (!b)
        {
            DataManager.Inst.SetData(DataEventEnum.CloseSoundEffectTime, null);
        }
        Debug.Log("音效");
    }
    void OnClickJumpBtn()
    {
        if (TapManager.Inst.CheckTap())
        {
            TapManager.Inst.openAPPinTap("YOUR_TAP_APP_ID");
        }
        else
        {
            Debug.LogError("尚未安装tap");
        }
        // EvaluateTime is recorded whether or not CheckTap succeeded.
        DataManager.Inst.SetData(DataEventEnum.EvaluateTime, null);
        Debug.Log("Jump");
    }
    void OnClickUnlogin()
    {
        OnAcceptUnlogin("10000000001");
    }

    /// <summary>
    /// Order matters: PlayerPrefs is cleared, then the account code is stored, then StartRead
    /// reloads the data, and only then is audio set from the reloaded values. Event 3 tells city
    /// listeners to refresh before the panel hides.
    /// </summary>
    public void OnAcceptUnlogin(string code)
    {
        PlayerPrefs.DeleteAll();
        ReadAndWriteFiles.Inst.SetAccountCode(code);
        Debug.Log("??.............?" + PlayerPrefs.GetInt("dayGold"));
        ReadAndWriteFiles.Inst.StartRead();
        AudioManager.Inst.ControlAllMusic(ReadAndWriteFiles.Inst.AudioMusic == 1);
        AudioManager.Inst.ControlAllEffect(ReadAndWriteFiles.Inst.AudioEffect == 1);
        Debug.Log("???" + PlayerPrefs.GetInt("dayGold"));
        Debug.Log("金币" + ReadAndWriteFiles.Inst.Gold);
        NotifierDispense.Notify(UIGameProp.UpdateMessageCityEvent.Name, new UIGameProp.UpdateMessageCityEvent(3));
        Hide();
    }
    void OnClick()
    {
    }

    protected override void OnFixedUpdate()
    {
    }

    protected override void OnShow(object[] paramObjects)
    {
        // The settings may have changed since OnLoad (UIGamePause, OnAcceptUnlogin): show the saved ones.
        audioMusic.SetIsOnWithoutNotify(ReadAndWriteFiles.Inst.AudioMusic == 1);
        audioEffect.SetIsOnWithoutNotify(ReadAndWriteFiles.Inst.AudioEffect == 1);
        foreach (Transform child in transform.Find("SetAttackMode"))
        {
            // Sibling index lines up with the AtkFunction value in the same way as the child order
            // counted in OnLoad.
            child.GetComponent<Toggle>().SetIsOnWithoutNotify(child.GetSiblingIndex() == (int)ReadAndWriteFiles.Inst.AtkFunction);
        }
        DataManager.Inst.SetData(DataEventEnum.SettingClickTime, null);
    }

    protected override void OnHide()
    {
    }
}
