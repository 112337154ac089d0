/*
 * Waits five seconds after a game over with game updates paused, then hides itself and opens
 * UIGameAreaOver with no parameters, which selects its loss layout.
 */
using UnityEngine;

public class UIGameOverReturn : UIBase
{
    bool isEnd = false;
    public override UILayer Layer { get { return UILayer.InterfaceLayer; } }//层级，必要内容
    protected override void OnShow(params object[] paramObjects)//每次显示这个面板时调用的函数
    {
        GameProp.Inst.isUpdate = false;
        isEnd = false;
        updateTime = 5;
    }
    float updateTime = 5;
    protected override void OnFixedUpdate()
    {
        // Once OnHide has run, isEnd stops the countdown from asking for another hide.
        if (isEnd)
        {
            return;
        }
        if(updateTime > 0)
        {
            updateTime -= Time.deltaTime;
        }
        else
        {
            UIManager.Hide<UIGameOverReturn>();
        }
    }
    protected override void OnHide()//面板隐藏时调用的函数
    {
        isEnd = true;
        UIManager.Show<UIGameAreaOver>();
    }
}
