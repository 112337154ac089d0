using System.Linq;
using UnityEngine;

/// <summary>
/// 数据打点：analytics. No analytics service is rebuilt: each event is recorded in the log.
/// </summary>
public class DataManager
{
    public static DataManager Inst { get { return Singleton<DataManager>.Inst; } }

    public void OnLoad()
    {
        Debug.Log("[analytics] start");
    }

    public void SetData(DataEventEnum _event, DataEventDict _dict = null)
    {
        string details = _dict == null ? "" : " " + string.Join(", ", _dict.dict.Select(kv => kv.Key + "=" + kv.Value));
        Debug.Log("[analytics] " + _event + details);
    }
}
