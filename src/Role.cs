/// <summary>
/// Plain data record marked with PreLoadAttributes, made of int, string and float auto-properties,
/// keyed by ID.
/// </summary>
[PreLoadAttributes]
public class Role {




    /// <summary>
    /// The only property tagged with KeyPropAttributes.
    /// </summary>
    [KeyPropAttributes]
    public int ID { get; set; }



    public string name { get; set; }



    public string demoID { get; set; }



    public string introduce { get; set; }



    /// <summary>
    /// unlock is a string, while unlockNum is a separate int; nothing in this class ties the two
    /// together.
    /// </summary>
    public string unlock { get; set; }



    public int unlockNum { get; set; }



    public float hp { get; set; }



    public float mp { get; set; }



    public string gameSkill { get; set; }



    public string mainAttr { get; set; }



    public float strength { get; set; }



    public float wit { get; set; }



    public float agility { get; set; }



    public int atkFx { get; set; }



    public float atkSpeed { get; set; }



    public float atk { get; set; }



    public float moveSpeed { get; set; }



    public string trait { get; set; }
}
