/*
 * Decodes the Tips table into a static dictionary keyed by Id and built by the first Lookup.
 * Lookup returns null for an absent Id or when the table bytes are unavailable.
 */
using System.Collections.Generic;
using System.IO;

public class TipsReader
{
	public static int dataCount = 0;
	private static Dictionary<int, Tips> m_data = null;

	public static Tips Lookup(int key)
	{
		if(m_data == null)
			if(!Load())
				return null;

		Tips obj = null;
		m_data.TryGetValue(key, out obj);
		return obj;
	}

	public static bool Load()
	{
		var bytes = TableBytesLoader.Load("Tips");
		if (bytes == null) 
			return false;
		using (MemoryStream stream = new MemoryStream(bytes))
		using (BinaryReader reader = new BinaryReader(stream)) 
		{
			m_data = new Dictionary<int, Tips>();
			dataCount = reader.ReadInt32();

			for (int i = 0; i < dataCount; i++)
			{
				var vo = new Tips();
                // A row is just an Int32 Id and one trait string, so its size is 4 bytes plus the
                // string.
                vo.Id = reader.ReadInt32();
                vo.trait = reader.ReadString();
       			 
				m_data.Add(vo.Id, vo);
			} 
		}

		return true;
	}
}
