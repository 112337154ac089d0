using System.Collections.Generic;
using System.IO;

/// <summary>
/// Static cache of the GodStatue table, keyed by Id and filled on the first Lookup.
/// </summary>
public class GodStatueReader
{
	public static int dataCount = 0;
	private static Dictionary<int, GodStatue> m_data = null;

	public static GodStatue Lookup(int key)
	{
		// A null m_data triggers a load. A failed load returns null and leaves the cache empty, so
		// the next call retries.
		if(m_data == null)
			if(!Load())
				return null;

		GodStatue obj = null;
		m_data.TryGetValue(key, out obj);
		return obj;
	}

	public static bool Load()
	{
		var bytes = TableBytesLoader.Load("GodStatue");
		if (bytes == null) 
			return false;
		using (MemoryStream stream = new MemoryStream(bytes))
		using (BinaryReader reader = new BinaryReader(stream)) 
		{
			m_data = new Dictionary<int, GodStatue>();
			// The row count is read first.
			dataCount = reader.ReadInt32();

			for (int i = 0; i < dataCount; i++)
			{
				var vo = new GodStatue();
                // Fields are read in the record's property order. Id is the statue's offset (0, 50
                // or 100) plus its level.
                vo.Id = reader.ReadInt32();
                vo.GodId = reader.ReadInt32();
                vo.Name = reader.ReadString();
                vo.Lv = reader.ReadInt32();
                vo.LvCost = reader.ReadSingle();
                vo.Atk = reader.ReadSingle();
                vo.CdReduce = reader.ReadSingle();
                vo.Mp = reader.ReadSingle();
                vo.MpRecover = reader.ReadSingle();
                vo.Hp = reader.ReadSingle();
                vo.DamageReduce = reader.ReadSingle();
       			 
				// A duplicate Id throws, and the rows read so far remain cached.
				m_data.Add(vo.Id, vo);
			} 
		}

		return true;
	}
}
