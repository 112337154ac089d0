/*
 * A message-layer panel that shows the child named by OnShow's string argument. Its start button
 * resumes game updates, shows UIGameHint and hides itself, but only once a show has set isStart.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UIGuide : UIBase
{
    bool isStart;
    public override UILayer Layer => UILayer.Message;


    protected override void OnLoad()
    {
        this.GetComponent<Button>("GameStart/Button").onClick.AddListener(CloseGameStart);
    }

    protected override void OnShow(params object[] _paramObjects)
    {
        // The first argument must be the path of an existing child; otherwise this throws.
        transform.Find(_paramObjects[0] as string).gameObject.SetActive(true);

        DOTween.Sequence().AppendInterval(0.3f);
        isStart = true;
    }
    private void CloseGameStart()
    {
        if(!isStart)
        {
            return;
        }
        GameProp.Inst.isUpdate = true;
        UIManager.Show<UIGameHint>();
        UIManager.Hide<UIGuide>();
    }

    protected override void OnFixedUpdate()
    {

    }
}
