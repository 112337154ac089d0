/// <summary>
/// Plain data record marked with PreLoadAttributes, made only of int, string and float
/// auto-properties, with the integer ID tagged as the key.
/// </summary>
[PreLoadAttributes]
public class Deadman {




    /// <summary>
    /// This is the only property tagged with KeyPropAttributes, so any lookup keyed by that tag
    /// uses this value.
    /// </summary>
    [KeyPropAttributes]
    public int ID { get; set; }



    public string name { get; set; }



    public string demoID { get; set; }



    public string introduce { get; set; }



    public int type { get; set; }



    public int isCol { get; set; }



    /// <summary>
    /// Held as one string, not as an array of entries.
    /// </summary>
    public string skillList { get; set; }



    public float scale { get; set; }



    public float speed { get; set; }



    /// <summary>
    /// hp and atk are whole numbers here, while speed, scale and the timing values are floats.
    /// </summary>
    public int hp { get; set; }



    public int atk { get; set; }



    public float atkSpeed { get; set; }



    public float atkTime { get; set; }



    public int animNum { get; set; }



    public int exp { get; set; }



    public int atkFx { get; set; }



    public int tenacity { get; set; }



    public float tetanic { get; set; }



    public float high { get; set; }



    public float skillRange { get; set; }
}
