/*
 * Runs the gold top-up panel: a daily claim of 500 gold, a rewarded ad worth 300 gold up to five
 * times a day, and two purchase buttons that give 500 gold per unit. OnShow can take an outside
 * gold Text and a GameObject to hide. It subscribes MovieAward to the ad-finished notification and
 * refreshes the button states. OnHide writes the final gold back to that Text, shows the object
 * again and detaches the handler. Every gold change goes through Award, which saves it and updates
 * the panel's own label.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_AddMoney : UIBase
{
    public override UILayer Layer
    {
        get
        {
            return UILayer.InterfaceLayer;
        }
    }

    protected override void OnLoad()
    {
        GetComponent<Button>("CloseBtn").onClick.AddListener(delegate
        {
            UIManager.Hide<UI_AddMoney>();
        });

        GetComponent<Button>("movieBtu").onClick.AddListener(MovieAwardAd);
        GetComponent<Button>("addBtu").onClick.AddListener(EverydayAward);
        GetComponent<Button>("RMB6").onClick.AddListener(delegate
        {
            RMBBtu(6);
        });
        GetComponent<Button>("RMB60").onClick.AddListener(delegate
        {
            RMBBtu(60);
        });

        addT = GetComponent<Text>("addBtu/TextHint");
        movieT = GetComponent<Text>("movieBtu/TextHint");
    }

    private void RefreshUI()
    {
        Debug.Log("????" + ReadAndWriteFiles.Inst.DayGold);
        // A non-zero DayGold counts as already claimed today, so the claim button is disabled.
        if (ReadAndWriteFiles.Inst.DayGold != 0)
        {
            GetComponent<Button>("addBtu").interactable = false;
            addT.text = "今日已领取";
        }
        else
        {
            addT.text = "未领取";
        }
        SetMovieText();
    }

    /// <summary>
    /// 充值
    /// </summary>
    /// <param name="_num">充值金额</param>
    private void RMBBtu(int _num)
    {
        //基础音效
        MainGameProp.Inst.CreatAudio("2");

        // Example: RMB6 gives 6 × 500 = 3000 gold, and RMB60 gives 30000.
        int gold = _num * 500;
        Award(gold);

        UIGameProp.Inst.HintTextMessage("充值" + _num + "元，获得金币" + gold);
    }
    /// <summary>
    /// 每日奖励
    /// </summary>
    private void EverydayAward()
    {
        //基础音效
        MainGameProp.Inst.CreatAudio("2");

        // The gold is granted only when SetDayGold reports success, so repeat clicks give nothing.
        if (ReadAndWriteFiles.Inst.SetDayGold())
        {
            Award(500);
            addT.text = "今日已领取";
            GetComponent<Button>("addBtu").interactable = false;
        }
    }
    /// <summary>
    /// 广告奖励界面
    /// </summary>
    private void MovieAwardAd()
    {
        // The reward is not granted here; it arrives later through the notification handled by
        // MovieAward.
        AdManager.Inst.action_ShowReward(AdType.MoneyAwardAd);

        DataManager.Inst.SetData(DataEventEnum.MoneyRewardAdClickTime);
    }
    /// <summary>
    /// 奖励
    /// </summary>
    /// <param name="_event"></param>
    private void MovieAward(EventsNotify _event)
    {
        // Only a finished ad whose isComplete is true pays out, and SetMovieGold must also accept
        // the claim.
        if (_event is UIGameProp.OnRewardAdOver ad && ad.isComplete)
        {
            if (ReadAndWriteFiles.Inst.SetMovieGold())
            {
                //基础音效
                MainGameProp.Inst.CreatAudio("2");

                SetMovieText();
                Award(300);
            }
        }
    }
    /// <summary>
    /// 刷新金币数
    /// </summary>
    /// <param name="_num"></param>
    private void Award(int _num)
    {
        ReadAndWriteFiles.Inst.SetGold(_num);
        GetComponent<Text>("moneyBtu/Text").text = ReadAndWriteFiles.Inst.Gold + "";
    }

    private void SetMovieText()
    {
        // At five claims the ad button is disabled; below that, the label shows the current count
        // out of five.
        if (ReadAndWriteFiles.Inst.MovieGold >= 5)
        {
            GetComponent<Button>("movieBtu").interactable = false;
            movieT.text = "<color=#F4D292>已达今日上限(5/5)</color>";
        }
        else
        {
            movieT.text = "<color=#F4D292>今日可领取</color>" + "<color=#ADEEAC>(" + ReadAndWriteFiles.Inst.MovieGold + "/5)</color>";
        }
    }

    /// <summary>
    /// text and closeObj come from the optional OnShow parameters and are restored in OnHide.
    /// </summary>
    Text text;
    GameObject closeObj;
    Text addT;
    Text movieT;

    protected override void OnShow(params object[] paramObjects)
    {
        if (paramObjects.Length != 0)
        {
            GameObject moneyText = paramObjects[0] as GameObject;
            text = moneyText.GetComponent<Text>();
            if (paramObjects.Length > 1)
            {
                closeObj = paramObjects[1] as GameObject;
                closeObj.SetActive(false);
            }
        }
        GetComponent<Text>("moneyBtu/Text").text = ReadAndWriteFiles.Inst.Gold + "";
        // Attached on every show and detached in OnHide, so the handler is registered only while
        // the panel is open.
        NotifierDispense.Attach(UIGameProp.OnRewardAdOver.Name, MovieAward);

        DataManager.Inst.SetData(DataEventEnum.AddMoneyClickTime);
        RefreshUI();
    }

    protected override void OnHide()
    {
        // Null checks are needed because OnShow may be called without either parameter.
        if (text != null)
            text.text = ReadAndWriteFiles.Inst.Gold + "";
        if (closeObj != null)
            closeObj.SetActive(true);
        NotifierDispense.Detach(UIGameProp.OnRewardAdOver.Name, MovieAward);
    }
}
