/*
 * Decodes the LevelSetting table into a static dictionary keyed by Id. The dictionary is filled on
 * the first Lookup, or by calling Load directly, which rebuilds it. While the bytes are
 * unavailable, m_data stays null, so every Lookup tries loading again and returns null.
 */
using System.Collections.Generic;
using System.IO;

public class LevelSettingReader
{
	public static int dataCount = 0;
	private static Dictionary<int, LevelSetting> m_data = null;

	public static LevelSetting Lookup(int key)
	{
		if(m_data == null)
			if(!Load())
				return null;

		LevelSetting obj = null;
		m_data.TryGetValue(key, out obj);
		return obj;
	}

	public static bool Load()
	{
		var bytes = TableBytesLoader.Load("LevelSetting");
		if (bytes == null) 
			return false;
		using (MemoryStream stream = new MemoryStream(bytes))
		using (BinaryReader reader = new BinaryReader(stream)) 
		{
			m_data = new Dictionary<int, LevelSetting>();
			// The stream opens with an Int32 row count. Zero gives an empty but loaded table, and
			// a negative count reads no rows.
			dataCount = reader.ReadInt32();

			for (int i = 0; i < dataCount; i++)
			{
				var vo = new LevelSetting();
                // Each row is 9 Int32s, 6 Singles and one string, which is 60 fixed bytes plus
                // MonsterId. The field order must match the writer exactly, or every later field
                // shifts.
                vo.Id = reader.ReadInt32();
                vo.MapId = reader.ReadInt32();
                vo.Area = reader.ReadInt32();
                vo.Round = reader.ReadInt32();
                vo.MonsterId = reader.ReadString();
                vo.MonsterNum = reader.ReadInt32();
                vo.HappenTime = reader.ReadSingle();
                vo.HappenPos = reader.ReadInt32();
                vo.MosterMulti = reader.ReadSingle();
                vo.SkillReleseInterval = reader.ReadSingle();
                vo.FireInterval = reader.ReadSingle();
                vo.SpottingMissDis = reader.ReadSingle();
                vo.Exp = reader.ReadInt32();
                vo.MoneyDrop = reader.ReadInt32();
                vo.TalentDrop = reader.ReadInt32();
                vo.TalentDropPercent = reader.ReadSingle();
       			 
				// Add throws on a repeated Id, while TryGetValue in Lookup returns null for an
				// absent key.
				m_data.Add(vo.Id, vo);
			} 
		}

		return true;
	}
}
