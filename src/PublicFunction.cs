using System;
using System.Collections.Generic;

/// <summary>
/// 公共方法
/// </summary>
public static class PublicFunction
{
    /// <summary>
    /// The names of every value of the enum that _enum belongs to, in order.
    /// </summary>
    public static string[] GetEnumToString(Enum _enum)
    {
        return Enum.GetNames(_enum.GetType());
    }

    /// <summary>
    /// Splits "1,2,3" into ints; empty parts are skipped, so null or
    /// "" gives an empty list.
    /// </summary>
    public static List<int> SplitStringToInt(string _str)
    {
        List<int> list = new List<int>();
        if (string.IsNullOrEmpty(_str))
        {
            return list;
        }
        foreach (string item in _str.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
        {
            list.Add(int.Parse(item.Trim()));
        }
        return list;
    }
}
