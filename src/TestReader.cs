/*
 * Decodes the Test table into a static ID-keyed dictionary loaded on the first Lookup. Alongside
 * scalar fields, it reads one variable-length string array per row.
 */
using System;
using System.Collections.Generic;
using System.IO;

public class TestReader
{
	public static int dataCount = 0;
	private static Dictionary<int, Test> m_data = null;

	public static Test Lookup(int key)
	{
		if(m_data == null)
			if(!Load())
				return null;

		Test obj = null;
		m_data.TryGetValue(key, out obj);
		return obj;
	}

	public static bool Load()
	{
		var bytes = TableBytesLoader.Load("Test");
		if (bytes == null) 
			return false;
		using (MemoryStream stream = new MemoryStream(bytes))
		using (BinaryReader reader = new BinaryReader(stream)) 
		{
			m_data = new Dictionary<int, Test>();
			dataCount = reader.ReadInt32();

			for (int i = 0; i < dataCount; i++)
			{
				var vo = new Test();
                vo.ID = reader.ReadInt32();
                vo.stringTest = reader.ReadString();
                vo.intTest = reader.ReadInt32();
                vo.floatTest = reader.ReadSingle();
                // The array is prefixed by a plain Int32 count, not a 7-bit length. A count of 2
                // reads two strings, 0 yields an empty array, and a negative count makes the
                // allocation throw.
                var arrayTestLen = reader.ReadInt32();
                vo.arrayTest = new System.String[arrayTestLen];
                for (int j = 0; j < arrayTestLen; j++)
                	vo.arrayTest[j] = reader.ReadString();
       			 
				m_data.Add(vo.ID, vo);
			} 
		}

		return true;
	}
}
