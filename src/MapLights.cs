/// <summary>
/// Plain data record marked with PreLoadAttributes, made of int, string and float auto-properties,
/// keyed by Id.
/// </summary>
[PreLoadAttributes]
public class MapLights {




    [KeyPropAttributes]
    public int Id { get; set; }



    public string lightColor { get; set; }



    public float intensity { get; set; }



    public float ambientIntensity { get; set; }



    public int bgm { get; set; }



    public int environmentMusic { get; set; }
}
