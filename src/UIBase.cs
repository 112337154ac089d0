using UnityEngine;

/// <summary>
/// 界面基类：a screen is this component on the root of its view. UIManager makes it on the first
/// Show, calls OnLoad once, then OnShow on every Show, OnFixedUpdate each frame while shown and
/// OnHide when hidden.
/// </summary>
public abstract class UIBase : MonoBehaviour
{
    /// <summary>
    /// The layer object the screen is parented under.
    /// </summary>
    public abstract UILayer Layer { get; }

    /// <summary>
    /// Once, before the first OnShow.
    /// </summary>
    protected virtual void OnLoad()
    {
    }

    /// <summary>
    /// On every Show, with its arguments (an empty array for none).
    /// </summary>
    protected virtual void OnShow(params object[] _paramObjects)
    {
    }

    protected virtual void OnHide()
    {
    }

    /// <summary>
    /// Each frame while the screen is shown.
    /// </summary>
    protected virtual void OnFixedUpdate()
    {
    }

    public T GetComponent<T>(string _path)
    {
        return transform.Find(_path).GetComponent<T>();
    }

    public Transform Find(string _path)
    {
        return transform.Find(_path);
    }

    /// <summary>
    /// Hides this screen as UIManager.Hide of its type does.
    /// </summary>
    public void Hide()
    {
        UIManager.Hide(GetType());
    }

    /// <summary>
    /// Destroys the screen; the next Show of its type makes a new one.
    /// </summary>
    public void Destroy()
    {
        UIManager.Remove(this);
        Destroy(gameObject);
    }

    // UIManager's way in to the protected steps above.
    internal void ManagerLoad() { OnLoad(); }
    internal void ManagerShow(object[] _paramObjects) { OnShow(_paramObjects); }
    internal void ManagerHide() { OnHide(); }
    internal void ManagerFixedUpdate() { OnFixedUpdate(); }
}
