/// <summary>
/// Plain data record marked with PreLoadAttributes: a keyed ID and text fields, then four numbered
/// answer/award/getaward string groups, an area string and a float ran.
/// </summary>
[PreLoadAttributes]
public class RandomEvent {




    [KeyPropAttributes]
    public int ID { get; set; }



    public string name { get; set; }



    public string demoID { get; set; }



    public string ImageId { get; set; }



    public string describe { get; set; }



    /// <summary>
    /// Each numbered answer is followed by its award and its getaward, and all four groups keep
    /// this same order.
    /// </summary>
    public string answer1 { get; set; }



    public string award1 { get; set; }



    public string getaward1 { get; set; }



    public string answer2 { get; set; }



    public string award2 { get; set; }



    public string getaward2 { get; set; }



    public string answer3 { get; set; }



    public string award3 { get; set; }



    public string getaward3 { get; set; }



    public string answer4 { get; set; }



    public string award4 { get; set; }



    public string getaward4 { get; set; }



    public string area { get; set; }



    public float ran { get; set; }
}
