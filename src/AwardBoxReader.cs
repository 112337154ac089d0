using System.Collections.Generic;
using System.IO;

/// <summary>
/// Static cache of the AwardBox table, keyed by ID and filled on the first Lookup.
/// </summary>
public class AwardBoxReader
{
	public static int dataCount = 0;
	private static Dictionary<int, AwardBox> m_data = null;

	public static AwardBox Lookup(int key)
	{
		// A null m_data triggers a load. A failed load returns null and leaves the cache empty, so
		// the next call retries.
		if(m_data == null)
			if(!Load())
				return null;

		AwardBox obj = null;
		m_data.TryGetValue(key, out obj);
		return obj;
	}

	public static bool Load()
	{
		var bytes = TableBytesLoader.Load("AwardBox");
		if (bytes == null) 
			return false;
		using (MemoryStream stream = new MemoryStream(bytes))
		using (BinaryReader reader = new BinaryReader(stream)) 
		{
			m_data = new Dictionary<int, AwardBox>();
			// The row count is read first.
			dataCount = reader.ReadInt32();

			for (int i = 0; i < dataCount; i++)
			{
				var vo = new AwardBox();
                // Fields are read in the record's property order. ran is the weight of the box draw;
                // award is the award code.
                vo.ID = reader.ReadInt32();
                vo.name = reader.ReadString();
                vo.describe = reader.ReadString();
                vo.ran = reader.ReadSingle();
                vo.award = reader.ReadString();
       			 
				// A duplicate ID throws, and the rows read so far remain cached.
				m_data.Add(vo.ID, vo);
			} 
		}

		return true;
	}
}
