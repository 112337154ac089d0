/*
 * Turns a table name into raw bytes through a static loader that can be swapped; when none is
 * assigned, Load returns one that reads a Unity TextAsset from Resources under "Tables/".
 */
using UnityEngine;

public class TableBytesLoader {

    public delegate byte[] TableLoaderDelegate(string tableName);

    private static TableLoaderDelegate m_loader;
    public static TableLoaderDelegate Load
    {
        get
        {
            if(m_loader != null)
            {
                return m_loader;
            }
            // A new delegate is built on each read rather than cached, so setting Load to null
            // brings back the default.
            return new TableLoaderDelegate(DefaultLoader);
        }
        set
        {
            m_loader = value;
        }
    }

    private static byte[] DefaultLoader(string tableName)
    {
        var asset = Resources.Load<TextAsset>(string.Format("Tables/{0}", tableName));
        // A missing asset gives null instead of throwing, so callers must check for it.
        if(null == asset)
        {
            return null;
        }
        return asset.bytes;
    }

}
