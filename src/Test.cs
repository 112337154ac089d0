/// <summary>
/// Plain data record marked with PreLoadAttributes, with one value of each kind plus a tagged
/// array.
/// </summary>
[PreLoadAttributes]
public class Test {




    [KeyPropAttributes]
    public int ID { get; set; }



    public string stringTest { get; set; }



    public int intTest { get; set; }



    public float floatTest { get; set; }



    /// <summary>
    /// Tagged with a length of 5, but the property itself starts out null and no array is allocated
    /// here.
    /// </summary>
    [ArrayLengthAttributes(5)]
    public string[] arrayTest { get; set; } = null;
}
