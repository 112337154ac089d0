/*
 * Serializable plain-field record that holds an integer ID and two floats, x and z.
 */
using System;

[Serializable]
public class MapBarrierReader {


    public int ID;

    public float x;

    public float z;
}
