using System.Collections.Generic;
using System.IO;

/// <summary>
/// Static cache of the Level table, keyed by Id and filled on the first Lookup.
/// </summary>
public class LevelReader
{
	public static int dataCount = 0;
	private static Dictionary<int, Level> m_data = null;

	public static Level Lookup(int key)
	{
		// A null m_data triggers a load. A failed load returns null and leaves the cache empty, so
		// the next call retries.
		if(m_data == null)
			if(!Load())
				return null;

		Level obj = null;
		m_data.TryGetValue(key, out obj);
		return obj;
	}

	public static bool Load()
	{
		var bytes = TableBytesLoader.Load("Level");
		if (bytes == null) 
			return false;
		using (MemoryStream stream = new MemoryStream(bytes))
		using (BinaryReader reader = new BinaryReader(stream)) 
		{
			m_data = new Dictionary<int, Level>();
			// The row count is read first.
			dataCount = reader.ReadInt32();

			for (int i = 0; i < dataCount; i++)
			{
				var vo = new Level();
                // Fields are read in the record's property order. exp is the threshold to leave this
                // level.
                vo.Id = reader.ReadInt32();
                vo.level = reader.ReadInt32();
                vo.exp = reader.ReadInt32();
       			 
				// A duplicate Id throws, and the rows read so far remain cached.
				m_data.Add(vo.Id, vo);
			} 
		}

		return true;
	}
}
