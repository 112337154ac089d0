/// <summary>
/// Plain data record marked with PreLoadAttributes, made of int, string and float auto-properties.
/// </summary>
[PreLoadAttributes]
public class Goods {




    /// <summary>
    /// The key property, marked by KeyPropAttributes.
    /// </summary>
    [KeyPropAttributes]
    public int ID { get; set; }



    public int option { get; set; }



    public string describe { get; set; }



    public int pay { get; set; }



    public int price { get; set; }



    public string award { get; set; }



    public string getaward { get; set; }



    public float ran { get; set; }
}
