/*
 * Shows short pop-up hints on the message layer. While the screen is shown, each hint event
 * becomes either a text line or an icon with a number. Each kind has its own pool, so a prefab is
 * instantiated only when that pool is empty. Each hint runs a DOTween sequence that moves it, then
 * deactivates it and returns it to its pool.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIHintMessage : UIBase
{
    /*提示消息*/
    public override UILayer Layer => UILayer.Message;
    /// <summary>
    /// Inactive text hints waiting for reuse. An object is added only when its sequence ends, so a
    /// hint still on screen is never handed out twice.
    /// </summary>
    List<GameObject> textPool = new List<GameObject>();
    List<GameObject> imagePool = new List<GameObject>();

    protected override void OnLoad()
    {

    }
    protected override void OnShow(params object[] paramObjects)
    {
        // Subscribed here and removed in OnHide, so hints are only created while this screen is
        // shown.
        NotifierDispense.Attach(UIGameProp.HintMessageEvent.Name, OnCreatAll);
    }

    protected override void OnHide()
    {
        NotifierDispense.Detach(UIGameProp.HintMessageEvent.Name, OnCreatAll);
        // Hiding this screen also calls OnPause(false) on the game.
        GameProp.Inst.OnPause(false);
    }

    /// <summary>
    /// 准备创建
    /// </summary>
    /// <param name="_notifyEvent"></param>
    private void OnCreatAll(EventsNotify _notifyEvent)
    {
        if (_notifyEvent is UIGameProp.HintMessageEvent hint)
        {
            // Type 1 makes a text hint, and type 2 makes an icon hint labelled with num; any other
            // type is ignored.
            switch (hint.type)
            {
                //文字创建
                case 1:
                    GetText(hint.messageName);
                    break;
                //图片创建
                case 2:
                    GetImage(hint.messageName, hint.num);
                    break;
            }
        }
    }
    /// <summary>
    /// 获取提示文本
    /// </summary>
    /// <param name="_str"></param>
    public void GetText(string _str)
    {
        GameObject obj = null;
        if (textPool.Count > 0)
        {
            // The oldest returned instance is reused first.
            obj = textPool[0];
            textPool.Remove(obj);
        }
        else
        {
            obj = GameObject.Instantiate(Resources.Load("Prefabs/UI/Buffer/hintText") as GameObject);
            // Only new instances are parented here; a reused one keeps the parent it got when it
            // was created.
            obj.transform.SetParent(transform.Find("textParent"));
        }
        // A reused instance keeps its last position and scale, so both are reset before it is
        // shown.
        obj.transform.position = new Vector2(0, -10);
        obj.transform.localScale = Vector2.one * 0.8f;
        obj.transform.Find("hintText").GetComponent<Text>().text = _str;
        obj.SetActive(true);
        Sequence sequence = DOTween.Sequence();

        //=====执行动画
        sequence.AppendInterval(0f)
            .AppendCallback(() =>
            {
                // The callback only starts this 0.1 s move, and the 1 s interval runs alongside
                // it. The hint therefore disappears about 1 s after it appears.
                obj.transform.DOMove(new Vector2(0, 0), .1f).SetEase(Ease.InExpo);
            })
            .AppendInterval(1f)
            .AppendCallback(() =>
            {
                obj.SetActive(false);
                textPool.Add(obj);
            });
    }

    /// <summary>
    /// 获取提示图片
    /// </summary>
    /// <param name="_str"></param>
    public void GetImage(string _str,string _num)
    {
        GameObject obj = null;
        if (imagePool.Count > 0)
        {
            obj = imagePool[0];
            imagePool.Remove(obj);
        }
        else
        {
            obj = GameObject.Instantiate(Resources.Load("Prefabs/UI/Buffer/hintImage") as GameObject);
            obj.transform.SetParent(transform.Find("imageParent"));
        }
        // The icon waits 0.5 s, then flies to half the screen height over 0.3 s. It is pooled 0.5
        // s after the flight starts, about 1 s after it appeared.
        obj.transform.position = new Vector2(0,0);
        obj.transform.localScale = Vector2.one;
        obj.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load("UI/"+_str, typeof(Sprite)) as Sprite;
        obj.transform.Find("Text").GetComponent<Text>().text = _num;
        obj.SetActive(true);
        Sequence sequence = DOTween.Sequence();

        //=====执行动画
        sequence.AppendInterval(0.5f)
            .AppendCallback(() =>
            {
                //飞起来
                obj.transform.DOMove(new Vector2(0, Screen.height / 2), .3f).SetEase(Ease.InExpo);
            })
            .AppendInterval(.5f)
            .AppendCallback(() =>
            {
                obj.SetActive(false);
                imagePool.Add(obj);
            });
    }

}
