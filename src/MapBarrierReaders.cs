/*
 * Serializable wrapper whose single public field holds an array of MapBarrierReader entries.
 */
using System;

[Serializable]
public class MapBarrierReaders  {


    public MapBarrierReader[] mapBarrierReaders;
}
