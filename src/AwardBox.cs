/// <summary>
/// Plain data record marked with PreLoadAttributes, with its integer ID tagged as the key.
/// </summary>
[PreLoadAttributes]
public class AwardBox {




    [KeyPropAttributes]
    public int ID { get; set; }



    public string name { get; set; }



    public string describe { get; set; }



    public float ran { get; set; }



    public string award { get; set; }
}
