/*
 * Serializable wrapper whose single public field holds an array of MapReader entries.
 */
using System;

[Serializable]
public class MapReaders  {


    public MapReader[] mapReaders;
}
