/*
 * Declares two empty sealed marker attributes, plus ArrayLengthAttributes, which only stores the
 * integer length passed to its constructor.
 */
using System;

public sealed class PreLoadAttributes : System.Attribute {
    
}

public sealed class KeyPropAttributes : System.Attribute {
    
}


public sealed class ArrayLengthAttributes : System.Attribute
{
    public int Length { get; private set; }
    public ArrayLengthAttributes(int length)
    {
        Length = length;
    }
}
