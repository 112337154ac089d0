using Ads;
using UnityEngine;

/// <summary>
/// 广告：rewarded ads through the ad network; the end of each ad is sent as OnRewardAdOver.
/// </summary>
public class AdManager
{
    public static AdManager Inst { get { return Singleton<AdManager>.Inst; } }

    public void OnLoad()
    {
        AdNetwork.Initialize();
    }

    /// <summary>
    /// Shows a rewarded ad; OnRewardAdOver tells whether it was watched to the end.
    /// </summary>
    public void action_ShowReward(AdType _type)
    {
        Debug.Log("[ad] " + _type);
        AdNetwork.ShowRewardedAd(_type.ToString(), isComplete =>
        {
            NotifierDispense.Notify(UIGameProp.OnRewardAdOver.Name, new UIGameProp.OnRewardAdOver(isComplete));
        });
    }
}
