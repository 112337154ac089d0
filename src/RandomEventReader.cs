/*
 * Decodes the RandomEvent table into a static ID-keyed dictionary built on the first Lookup.
 * Answers and awards come as four fixed slots per row rather than as a counted list, so every row
 * carries all four whether used or not.
 */
using System.Collections.Generic;
using System.IO;

public class RandomEventReader
{
	public static int dataCount = 0;
	private static Dictionary<int, RandomEvent> m_data = null;

	public static RandomEvent Lookup(int key)
	{
		if(m_data == null)
			if(!Load())
				return null;

		RandomEvent obj = null;
		m_data.TryGetValue(key, out obj);
		return obj;
	}

	public static bool Load()
	{
		var bytes = TableBytesLoader.Load("RandomEvent");
		if (bytes == null) 
			return false;
		using (MemoryStream stream = new MemoryStream(bytes))
		using (BinaryReader reader = new BinaryReader(stream)) 
		{
			m_data = new Dictionary<int, RandomEvent>();
			dataCount = reader.ReadInt32();

			for (int i = 0; i < dataCount; i++)
			{
				var vo = new RandomEvent();
                // Only ID and ran are fixed-size. The 17 strings between them each carry their own
                // length prefix, so rows vary in size and must be read strictly in this order.
                vo.ID = reader.ReadInt32();
                vo.name = reader.ReadString();
                vo.demoID = reader.ReadString();
                vo.ImageId = reader.ReadString();
                vo.describe = reader.ReadString();
                vo.answer1 = reader.ReadString();
                vo.award1 = reader.ReadString();
                vo.getaward1 = reader.ReadString();
                vo.answer2 = reader.ReadString();
                vo.award2 = reader.ReadString();
                vo.getaward2 = reader.ReadString();
                vo.answer3 = reader.ReadString();
                vo.award3 = reader.ReadString();
                vo.getaward3 = reader.ReadString();
                vo.answer4 = reader.ReadString();
                vo.award4 = reader.ReadString();
                vo.getaward4 = reader.ReadString();
                vo.area = reader.ReadString();
                vo.ran = reader.ReadSingle();
       			 
				// A repeated ID makes Add throw, which aborts Load after m_data was already
				// replaced. The rows read so far stay cached, and Lookup will not reload them.
				m_data.Add(vo.ID, vo);
			} 
		}

		return true;
	}
}
