/// <summary>
/// Plain data record marked with PreLoadAttributes, made of int, string and float auto-properties,
/// keyed by ID.
/// </summary>
[PreLoadAttributes]
public class RoleSkill {




    /// <summary>
    /// Only this property carries KeyPropAttributes, so the separate gameID below is not the key.
    /// </summary>
    [KeyPropAttributes]
    public int ID { get; set; }



    public int gameID { get; set; }



    public int animID { get; set; }



    public string type { get; set; }



    public string icon { get; set; }



    public int audio { get; set; }



    public int audio2 { get; set; }



    public int pre { get; set; }



    public string functions { get; set; }



    public string introduce { get; set; }



    public float range { get; set; }



    public float radius { get; set; }



    /// <summary>
    /// isFace, and isInitiative below, are declared as int, not bool, so they can hold values other
    /// than zero or one.
    /// </summary>
    public int isFace { get; set; }



    public float plan { get; set; }



    public float fhr { get; set; }



    public float expend { get; set; }



    public float CD { get; set; }



    public float duration { get; set; }



    public float atkFx { get; set; }



    public float upgradeFx { get; set; }



    public int skillMax { get; set; }



    public int isInitiative { get; set; }



    public int random { get; set; }



    public int level { get; set; }



    public int releseMode { get; set; }



    public int releseEffect { get; set; }



    public int vibrate { get; set; }



    public int vibratePos { get; set; }
}
