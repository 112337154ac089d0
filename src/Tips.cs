/// <summary>
/// Plain record marked with PreLoadAttributes, holding a keyed Id and one string.
/// </summary>
[PreLoadAttributes]
public class Tips {




    [KeyPropAttributes]
    public int Id { get; set; }



    public string trait { get; set; }
}
