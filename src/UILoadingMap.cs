/*
 * Covers a map change within a run. Showing it pauses game updates, grants the award and turns off
 * follow navigation. The bar fills at 0.5 per second, so it takes at least 2 s, and the screen
 * hides once the map creator reports finished. Hiding switches to the next map, shows the game
 * hint and resumes updates.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILoadingMap : UIBase
{
    /* 关卡切换加载 */
    public override UILayer Layer => UILayer.Loading;
    private UnityEngine.UI.Image amout;
    int[] jumps = { 1, 3, 0, 2 };
    private bool isEnd;
    private float jumpTime;
    protected override void OnLoad()
    {
        amout = GetComponent<UnityEngine.UI.Image>("amout");
    }

    protected override void OnShow(params object[] _obj)
    {
        GameProp.Inst.isUpdate = false;
        GetAwardManager.Inst.GetAward();
        amout.fillAmount = 0;
        transform.Find("tipsT").GetComponent<Text>().text = TipsReader.Lookup(Random.Range(1, TipsReader.dataCount + 1)).trait;
        isEnd = false;
        InteractionManager.Inst.follow.SetNav(false);
    }

    protected override void OnFixedUpdate()
    {
        amout.fillAmount += 0.5f * Time.deltaTime;
        // isEnd, set in OnHide, keeps this from asking to hide again.
        if (amout.fillAmount >= 1 && !isEnd && MapManager.Inst.mapCreat.GetIsFinish())
        {
            UIManager.Hide<UILoadingMap>();
        }
        
        jumpTime += Time.deltaTime;
        if (jumpTime > .11f)
        {
            for (int i = 0; i < jumps.Length; i++)
            {
                transform.Find("jumpAll/" + i).GetComponent<Image>().sprite = Resources.Load("UI/jumpSlime/" + jumps[i], typeof(Sprite)) as Sprite;
                // Same five-frame cycle as the loading screen, wrapping from 4 back to 0.
                jumps[i] = GetIDs(jumps[i]);
            }
            jumpTime = 0;
        }
    }

    protected override void OnHide()
    {
        Debug.LogError("关闭关卡切换");
        isEnd = true;
        GetNextLevel();
       
    }

    int GetIDs(int _id)
    {
        _id++;
        var maxNum = 4;
        if (_id > maxNum)
        {
            _id = 0;
        }
        return _id;
    }

    private void GetNextLevel()
    {
        RandomEventManage.Inst.ChangeMap();
        UIManager.Show<UIGameHint>();
        GameProp.Inst.isUpdate = true;
    }
}
