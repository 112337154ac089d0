using System.Collections.Generic;
using System.IO;

/// <summary>
/// Static cache of the Goods table, keyed by ID and filled on the first Lookup.
/// </summary>
public class GoodsReader
{
	public static int dataCount = 0;
	private static Dictionary<int, Goods> m_data = null;

	public static Goods Lookup(int key)
	{
		// A null m_data triggers a load. A failed load returns null and leaves the cache empty, so
		// the next call retries.
		if(m_data == null)
			if(!Load())
				return null;

		Goods obj = null;
		m_data.TryGetValue(key, out obj);
		return obj;
	}

	public static bool Load()
	{
		var bytes = TableBytesLoader.Load("Goods");
		if (bytes == null) 
			return false;
		using (MemoryStream stream = new MemoryStream(bytes))
		using (BinaryReader reader = new BinaryReader(stream)) 
		{
			m_data = new Dictionary<int, Goods>();
			// The row count is read first.
			dataCount = reader.ReadInt32();

			for (int i = 0; i < dataCount; i++)
			{
				var vo = new Goods();
                // Fields are read in the record's property order. option groups the offers; pay and
                // price are read but unused.
                vo.ID = reader.ReadInt32();
                vo.option = reader.ReadInt32();
                vo.describe = reader.ReadString();
                vo.pay = reader.ReadInt32();
                vo.price = reader.ReadInt32();
                vo.award = reader.ReadString();
                vo.getaward = reader.ReadString();
                vo.ran = reader.ReadSingle();
       			 
				// A duplicate ID throws, and the rows read so far remain cached.
				m_data.Add(vo.ID, vo);
			} 
		}

		return true;
	}
}
