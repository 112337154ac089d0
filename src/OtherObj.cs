using UnityEngine;

/// <summary>
/// 单位根物体上的引用：bodyObj 是带 Renderer 的身体（怪物 "body"，角色 "player"）。
/// </summary>
public class OtherObj : MonoBehaviour
{
    public Transform bodyObj;

    private void Awake()
    {
        bodyObj = transform.Find("body");
        if (bodyObj == null)
        {
            bodyObj = transform.Find("player");
        }
    }
}
