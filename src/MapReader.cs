/*
 * Serializable plain-field record with an integer ID, a name, and three float triples: x/y/z,
 * Rx/Ry/Rz and Lx/Ly/Lz.
 */
using System;

[Serializable]
public class MapReader {


    public int ID;

    public string name;

    public float x;

    public float y;

    public float z;

    public float Rx;

    public float Ry;

    public float Rz;

    public float Lx;

    public float Ly;

    public float Lz;
}
