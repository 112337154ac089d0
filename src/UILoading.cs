/*
 * Drives the loading screen between the city and a game run. Showing it starts the scene switch.
 * Each fixed update grows the bar and cycles the slime frames, and the screen hides once the bar
 * is full and the scene manager reports finished.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UILoading : UIBase
{
    /* 加载 */
    public override UILayer Layer => UILayer.Loading;
    private float speed = 0.3f;
    private UnityEngine.UI.Image amout;
    private bool isGame;
    int[] jumps = { 1, 3, 0, 2 };
    int currentGameStart;
    private bool isHide;
    private float jumpTime;
    protected override void OnLoad()
    {
        amout = GetComponent<UnityEngine.UI.Image>("amout");
    }

    

    protected override void OnShow(params object[] _obj)
    {
        amout.fillAmount = 0;
        currentGameStart = 0;
        // The direction comes from the previous startScene, not from target. Coming from "City"
        // loads and starts the game, and anything else loads the city; target is stored afterwards
        // for the next switch.
        string target = _obj[0] as string;
        if (UIProp.Inst.startScene=="City")
        {
            Main.SceneManager.ChangeGame();
            isGame = true;
            GameProp.Inst.StartGame();
            // Speed is fill per second, so the bar takes about 3.3 s here, or about 1.4 s at 0.7
            // for the city.
            this.speed = .3f;
        }
        else
        {
            Main.SceneManager.ChangeCity();
            isGame = false;
            this.speed = .7f;
        }
        
        UIProp.Inst.startScene = target;
        isHide = false;
        // Random.Range with ints excludes its upper bound, so the tip id runs from 1 to dataCount.
        transform.Find("tipsT").GetComponent<Text>().text = TipsReader.Lookup(Random.Range(1,TipsReader.dataCount+1)).trait;
    }
    
    protected override void OnFixedUpdate()
    {
        amout.fillAmount += speed * Time.deltaTime;
        // isHide, set in OnHide, stops this from asking to hide again.
        if (amout.fillAmount>=1&&!isHide&&Main.SceneManager.GetIsFinish())
        {
            if (isGame)
            {
                Debug.LogError("进入游戏");
                GameProp.Inst.isMain = false;
                UIManager.Hide<UILoading>();                
            }
            else
            {
                Debug.LogError("进入主城");
                UIManager.Show<UIMain>();
                UIManager.Hide<UILoading>();
            }            
        }

        jumpTime += Time.deltaTime;
        if (jumpTime > .11f)
        {
            for (int i = 0; i < jumps.Length; i++)
            {
                transform.Find("jumpAll/" + i).GetComponent<Image>().sprite = Resources.Load("UI/jumpSlime/"+ jumps[i], typeof(Sprite)) as Sprite;
                // Frames cycle 0 to 4 and wrap. The staggered start values {1,3,0,2} keep the four
                // slimes out of step.
                jumps[i] = GetIDs(jumps[i]);
            }
            jumpTime = 0;
        }
    }

    private int GetIDs(int _id)
    {
        _id++;
        var maxNum = 4;
        if (_id > maxNum)
        {
            _id = 0;
        }
        return _id;
    }
    protected override void OnHide()
    {
        isHide = true;
    }
}
