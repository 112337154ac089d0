using UnityEngine;

/// <summary>
/// 相机：the city camera (hero previews on the menu) and the run camera (follows the hero; bars are
/// placed from its screen points). One of the two is active at a time.
/// </summary>
public class Cameras
{
    Camera main;
    Camera game;
    /// <summary>
    /// Height and distance of the run camera behind the hero.
    /// </summary>
    Vector3 followOffset = new Vector3(0, 12, -8);

    public Cameras(Transform _parent)
    {
        main = CreatCamera("MainCamera", _parent);
        game = CreatCamera("GameCamera", _parent);
        game.gameObject.SetActive(false);
    }

    Camera CreatCamera(string _name, Transform _parent)
    {
        GameObject obj = new GameObject(_name);
        obj.transform.SetParent(_parent, false);
        return obj.AddComponent<Camera>();
    }

    /// <summary>
    /// Switches to the city camera and gives it.
    /// </summary>
    public Camera GetMain()
    {
        game.gameObject.SetActive(false);
        main.gameObject.SetActive(true);
        return main;
    }

    public Camera GetCameraGame()
    {
        return game;
    }

    /// <summary>
    /// Switches to the run camera when the hero is born.
    /// </summary>
    public void StartGame()
    {
        main.gameObject.SetActive(false);
        game.gameObject.SetActive(true);
    }

    public void FollowPlayer(Vector3 _pos)
    {
        game.transform.position = _pos + followOffset;
        game.transform.LookAt(_pos);
    }

    /// <summary>
    /// Points the city camera at preview slot _id (hero id - 1 on the menu, hero id + 7 in the hero
    /// panel, 12 the hero list); _isMain is true on the menu. Nothing is rendered here, so there is
    /// nothing to point.
    /// </summary>
    public void ShowRoleID(int _id, bool _isMain)
    {
    }
}
