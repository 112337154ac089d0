using System.Collections.Generic;
using System.IO;

/// <summary>
/// Static cache of the BasicsSkill table, keyed by ID and filled on the first Lookup.
/// </summary>
public class BasicsSkillReader
{
	public static int dataCount = 0;
	private static Dictionary<int, BasicsSkill> m_data = null;

	public static BasicsSkill Lookup(int key)
	{
		// A null m_data triggers a load. A failed load returns null and leaves the cache empty, so
		// the next call retries.
		if(m_data == null)
			if(!Load())
				return null;

		BasicsSkill obj = null;
		m_data.TryGetValue(key, out obj);
		return obj;
	}

	public static bool Load()
	{
		var bytes = TableBytesLoader.Load("BasicsSkill");
		if (bytes == null) 
			return false;
		using (MemoryStream stream = new MemoryStream(bytes))
		using (BinaryReader reader = new BinaryReader(stream)) 
		{
			m_data = new Dictionary<int, BasicsSkill>();
			// The row count is read first.
			dataCount = reader.ReadInt32();

			for (int i = 0; i < dataCount; i++)
			{
				var vo = new BasicsSkill();
                // Fields are read in the record's property order. The row ID is the role ID of the
                // hero that owns this basic attack.
                vo.ID = reader.ReadInt32();
                vo.animID = reader.ReadInt32();
                vo.icon = reader.ReadString();
                vo.functions = reader.ReadString();
                vo.introduce = reader.ReadString();
                vo.releaseaudio = reader.ReadInt32();
                vo.range = reader.ReadSingle();
                vo.CD = reader.ReadSingle();
                vo.upgradeFx = reader.ReadSingle();
                vo.sign = reader.ReadSingle();
                vo.fhr = reader.ReadSingle();
                vo.atkedAudio = reader.ReadInt32();
       			 
				// A duplicate ID throws, and the rows read so far remain cached.
				m_data.Add(vo.ID, vo);
			} 
		}

		return true;
	}
}
