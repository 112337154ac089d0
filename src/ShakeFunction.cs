/// <summary>
/// Plain data record marked with PreLoadAttributes, made of int and float auto-properties, keyed by
/// ID.
/// </summary>
[PreLoadAttributes]
public class ShakeFunction {




    [KeyPropAttributes]
    public int ID { get; set; }



    public int isUp { get; set; }



    public float swing { get; set; }



    public float hz { get; set; }



    public int num { get; set; }



    public float rate { get; set; }
}
