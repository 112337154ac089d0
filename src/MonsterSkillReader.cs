/*
 * Decodes the MonsterSkill table into a static dictionary keyed by Id and loaded lazily by Lookup.
 * Each row in the byte stream becomes one MonsterSkill object, and Lookup returns that object, or
 * null for an unknown Id.
 */
using System.Collections.Generic;
using System.IO;

public class MonsterSkillReader
{
	public static int dataCount = 0;
	private static Dictionary<int, MonsterSkill> m_data = null;

	public static MonsterSkill Lookup(int key)
	{
		if(m_data == null)
			if(!Load())
				return null;

		MonsterSkill obj = null;
		m_data.TryGetValue(key, out obj);
		return obj;
	}

	public static bool Load()
	{
		// A null result makes Load return false before m_data is touched, so nothing is cached and
		// Lookup keeps returning null.
		var bytes = TableBytesLoader.Load("MonsterSkill");
		if (bytes == null) 
			return false;
		using (MemoryStream stream = new MemoryStream(bytes))
		using (BinaryReader reader = new BinaryReader(stream)) 
		{
			m_data = new Dictionary<int, MonsterSkill>();
			dataCount = reader.ReadInt32();

			for (int i = 0; i < dataCount; i++)
			{
				var vo = new MonsterSkill();
                // Rows hold 4 Int32s, 5 Singles and two strings, which is 36 fixed bytes plus Name
                // and Intro. BinaryReader reads each string as a 7-bit encoded length followed by
                // UTF-8 bytes.
                vo.Id = reader.ReadInt32();
                vo.Name = reader.ReadString();
                vo.Intro = reader.ReadString();
                vo.ReleseSpd = reader.ReadSingle();
                vo.ReleseRange = reader.ReadSingle();
                vo.ReleseCondition = reader.ReadInt32();
                vo.ReleseDelay = reader.ReadSingle();
                vo.Duration = reader.ReadSingle();
                vo.DamageMagnification = reader.ReadSingle();
                vo.audio = reader.ReadInt32();
                vo.audio2 = reader.ReadInt32();
       			 
				m_data.Add(vo.Id, vo);
			} 
		}

		return true;
	}
}
