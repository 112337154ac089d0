/// <summary>
/// Plain data record marked with PreLoadAttributes, made of int, string and float auto-properties,
/// keyed by Id.
/// </summary>
[PreLoadAttributes]
public class LevelSetting {




    /// <summary>
    /// The only property tagged with KeyPropAttributes.
    /// </summary>
    [KeyPropAttributes]
    public int Id { get; set; }



    public int MapId { get; set; }



    public int Area { get; set; }



    public int Round { get; set; }



    /// <summary>
    /// MonsterId is a string, while MonsterNum beside it is an int; nothing in this class links the
    /// two.
    /// </summary>
    public string MonsterId { get; set; }



    public int MonsterNum { get; set; }



    public float HappenTime { get; set; }



    public int HappenPos { get; set; }



    public float MosterMulti { get; set; }



    public float SkillReleseInterval { get; set; }



    public float FireInterval { get; set; }



    public float SpottingMissDis { get; set; }



    public int Exp { get; set; }



    public int MoneyDrop { get; set; }



    public int TalentDrop { get; set; }



    public float TalentDropPercent { get; set; }
}
