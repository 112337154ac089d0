using System.Collections.Generic;

/// <summary>
/// 打点参数：the key/value details recorded with an analytics event.
/// </summary>
public class DataEventDict
{
    public Dictionary<string, object> dict;

    public DataEventDict(Dictionary<string, object> _dict)
    {
        dict = _dict;
    }
}
