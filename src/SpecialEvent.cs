/// <summary>
/// Plain data record marked with PreLoadAttributes, holding a keyed ID and two strings.
/// </summary>
[PreLoadAttributes]
public class SpecialEvent {




    [KeyPropAttributes]
    public int ID { get; set; }



    public string descrip { get; set; }



    public string getaward { get; set; }
}
