/// <summary>
/// Plain data record marked with PreLoadAttributes, made of int, string and float auto-properties
/// with no behavior.
/// </summary>
[PreLoadAttributes]
public class GodStatue {




    /// <summary>
    /// The key here is named Id rather than ID; it is the KeyPropAttributes tag that marks it as
    /// the key, not its name.
    /// </summary>
    [KeyPropAttributes]
    public int Id { get; set; }



    public int GodId { get; set; }



    public string Name { get; set; }



    public int Lv { get; set; }



    public float LvCost { get; set; }



    public float Atk { get; set; }



    public float CdReduce { get; set; }



    public float Mp { get; set; }



    public float MpRecover { get; set; }



    public float Hp { get; set; }



    public float DamageReduce { get; set; }
}
