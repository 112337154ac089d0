/// <summary>
/// Plain record marked with PreLoadAttributes, pairing a keyed Id with level and exp integers.
/// </summary>
[PreLoadAttributes]
public class Level {




    [KeyPropAttributes]
    public int Id { get; set; }



    public int level { get; set; }



    public int exp { get; set; }
}
