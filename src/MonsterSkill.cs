/// <summary>
/// Plain data record marked with PreLoadAttributes, made of int, string and float auto-properties
/// and keyed by Id.
/// </summary>
[PreLoadAttributes]
public class MonsterSkill {




    /// <summary>
    /// The only property tagged with KeyPropAttributes.
    /// </summary>
    [KeyPropAttributes]
    public int Id { get; set; }



    public string Name { get; set; }



    public string Intro { get; set; }



    public float ReleseSpd { get; set; }



    public float ReleseRange { get; set; }



    public int ReleseCondition { get; set; }



    public float ReleseDelay { get; set; }



    public float Duration { get; set; }



    public float DamageMagnification { get; set; }



    public int audio { get; set; }



    public int audio2 { get; set; }
}
