/*
 * Sits on the Loading layer and covers the screen until a city update event reports state 9, then
 * asks UIManager to hide it; the subscription made in OnShow is removed again in OnHide.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 有关角色移除信息的动画
/// </summary>
public class UILogOff : UIBase
{
   
    public override UILayer Layer => UILayer.Loading;

    protected override void OnLoad()
    {
        
    }

    protected override void OnShow(params object[] _paramObjects)
    {
        // Listens only while shown and closes itself on city event state 9.
        NotifierDispense.Attach(UIGameProp.UpdateMessageCityEvent.Name, OnCityChange);
    }

    private void OnCityChange(EventsNotify _event)
    {
        if (_event is UIGameProp.UpdateMessageCityEvent cityEvent)
        {
            // Any state other than 9 is ignored.
            switch (cityEvent.state)
            {
                //退出动画以及视角切换动画完成后关闭UI
                case 9:
                    UIManager.Hide<UILogOff>();
                    break;

            }
        }
    }

    protected override void OnHide()
    {
        // Matches the Attach in OnShow, so each show adds only one handler.
        NotifierDispense.Detach(UIGameProp.UpdateMessageCityEvent.Name, OnCityChange);
    }
}
