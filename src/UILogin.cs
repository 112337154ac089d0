/*
 * OnLoad reads the tables and saved files and loads the data and ad managers. Each fixed update
 * then slides the bar toward x = 0 at 600 units per second. At 0, with the scene and resource
 * upload finished, it shows the main screen and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILogin : UIBase
{

    /* 登录 */
    public override UILayer Layer => UILayer.Loading;
    private UnityEngine.UI.Image amout;
    private bool isLogin;
    private Vector2 amountVe2;
    protected override void OnLoad()
    {
       MainGameProp.Inst.ReadTable();
       ReadAndWriteFiles.Inst.StartRead();
        amout = transform.Find("mask/amout").GetComponent<UnityEngine.UI.Image>();
        amountVe2 = amout.GetComponent<RectTransform>().anchoredPosition;
        Debug.Log("Login");
        DataManager.Inst.OnLoad();
        AdManager.Inst.OnLoad();
    }

    

    protected override void OnShow(params object[] _paramObjects)
    {
        base.OnShow(_paramObjects);
        try
        {
            // Any exception from removing the scene's Login object is swallowed.
            Destroy(GameObject.Find("Login"));
        }
        catch
        {

        }
    }

    protected override void OnFixedUpdate()
    {
        if (isLogin)
        {
            // Set at hand-off, so UIMain is shown only once.
            return;
        }
        var amoutX = amout.GetComponent<RectTransform>().anchoredPosition.x;
        // E.g. a bar starting at x = -1200 reaches 0 after 2 s; any overshoot is clamped to 0.
        amoutX += 600 * Time.deltaTime;
        if (amoutX>0)
        {
            amoutX = 0;
        }
        amout.GetComponent<RectTransform>().anchoredPosition = new Vector2(amoutX,amountVe2.y);
        if (amoutX >= 0 && Main.SceneManager.GetIsFinish()&& Main.UploadResource.GetIsFinish())
        {
            Debug.LogError("进入主城");
            isLogin = true;
            UIManager.Show<UIMain>();
            this.Destroy();
        }  
    }
}
