/// <summary>
/// Plain data record marked with PreLoadAttributes, made of int, string and float auto-properties,
/// keyed by ID.
/// </summary>
[PreLoadAttributes]
public class RoleTalent {




    [KeyPropAttributes]
    public int ID { get; set; }



    public string Name { get; set; }



    public string art { get; set; }



    public string Intro { get; set; }



    public float Value { get; set; }



    public int LvMax { get; set; }



    /// <summary>
    /// Lv1 through Lv10 are ten separate float properties, not an array; nothing in this class ties
    /// them to LvMax.
    /// </summary>
    public float Lv1 { get; set; }



    public float Lv2 { get; set; }



    public float Lv3 { get; set; }



    public float Lv4 { get; set; }



    public float Lv5 { get; set; }



    public float Lv6 { get; set; }



    public float Lv7 { get; set; }



    public float Lv8 { get; set; }



    public float Lv9 { get; set; }



    public float Lv10 { get; set; }



    public float DropPercent { get; set; }
}
