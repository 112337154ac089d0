/// <summary>
/// 界面层级, bottom to top: a screen is parented under the layer object of its Layer.
/// </summary>
public enum UILayer
{
    Normal,
    Back,
    InterfaceLayer,
    Message,
    Loading,
}
