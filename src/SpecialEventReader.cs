/*
 * Decodes the SpecialEvent table into a static ID-keyed dictionary that the first Lookup builds.
 * An unknown ID, or bytes that cannot be fetched, yields null.
 */
using System.Collections.Generic;
using System.IO;

public class SpecialEventReader
{
	public static int dataCount = 0;
	private static Dictionary<int, SpecialEvent> m_data = null;

	public static SpecialEvent Lookup(int key)
	{
		if(m_data == null)
			if(!Load())
				return null;

		SpecialEvent obj = null;
		m_data.TryGetValue(key, out obj);
		return obj;
	}

	public static bool Load()
	{
		var bytes = TableBytesLoader.Load("SpecialEvent");
		if (bytes == null) 
			return false;
		using (MemoryStream stream = new MemoryStream(bytes))
		using (BinaryReader reader = new BinaryReader(stream)) 
		{
			m_data = new Dictionary<int, SpecialEvent>();
			dataCount = reader.ReadInt32();

			for (int i = 0; i < dataCount; i++)
			{
				var vo = new SpecialEvent();
                // Each row is an Int32 ID followed by two length-prefixed strings, descrip and
                // getaward.
                vo.ID = reader.ReadInt32();
                vo.descrip = reader.ReadString();
                vo.getaward = reader.ReadString();
       			 
				m_data.Add(vo.ID, vo);
			} 
		}

		return true;
	}
}
