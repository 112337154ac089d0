/*
 * Decodes the ShakeFunction table into a static ID-keyed dictionary that the first Lookup loads.
 * Later calls reuse it.
 */
using System.Collections.Generic;
using System.IO;

public class ShakeFunctionReader
{
	public static int dataCount = 0;
	private static Dictionary<int, ShakeFunction> m_data = null;

	public static ShakeFunction Lookup(int key)
	{
		if(m_data == null)
			if(!Load())
				return null;

		ShakeFunction obj = null;
		m_data.TryGetValue(key, out obj);
		return obj;
	}

	public static bool Load()
	{
		var bytes = TableBytesLoader.Load("ShakeFunction");
		if (bytes == null) 
			return false;
		using (MemoryStream stream = new MemoryStream(bytes))
		using (BinaryReader reader = new BinaryReader(stream)) 
		{
			m_data = new Dictionary<int, ShakeFunction>();
			dataCount = reader.ReadInt32();

			for (int i = 0; i < dataCount; i++)
			{
				var vo = new ShakeFunction();
                // This table has no strings, so every row is exactly 24 bytes (3 Int32s and 3
                // Singles). A table of 10 rows is 4 + 240 = 244 bytes.
                vo.ID = reader.ReadInt32();
                vo.isUp = reader.ReadInt32();
                vo.swing = reader.ReadSingle();
                vo.hz = reader.ReadSingle();
                vo.num = reader.ReadInt32();
                vo.rate = reader.ReadSingle();
       			 
				m_data.Add(vo.ID, vo);
			} 
		}

		return true;
	}
}
