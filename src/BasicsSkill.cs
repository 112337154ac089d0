/// <summary>
/// Plain data record marked with PreLoadAttributes, made only of int, string and float
/// auto-properties, with no behavior of its own.
/// </summary>
[PreLoadAttributes]
public class BasicsSkill {




    /// <summary>
    /// This is the only property in the class tagged with KeyPropAttributes.
    /// </summary>
    [KeyPropAttributes]
    public int ID { get; set; }



    public int animID { get; set; }



    public string icon { get; set; }



    public string functions { get; set; }



    public string introduce { get; set; }



    public int releaseaudio { get; set; }



    public float range { get; set; }



    public float CD { get; set; }



    public float upgradeFx { get; set; }



    public float sign { get; set; }



    public float fhr { get; set; }



    public int atkedAudio { get; set; }
}
