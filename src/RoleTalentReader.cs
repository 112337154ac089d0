/*
 * Decodes the RoleTalent table into a static dictionary keyed by ID and filled by the first
 * Lookup. Each row stores ten per-level values side by side alongside LvMax.
 */
using System.Collections.Generic;
using System.IO;

public class RoleTalentReader
{
	public static int dataCount = 0;
	private static Dictionary<int, RoleTalent> m_data = null;

	public static RoleTalent Lookup(int key)
	{
		if(m_data == null)
			if(!Load())
				return null;

		RoleTalent obj = null;
		m_data.TryGetValue(key, out obj);
		return obj;
	}

	public static bool Load()
	{
		var bytes = TableBytesLoader.Load("RoleTalent");
		if (bytes == null) 
			return false;
		using (MemoryStream stream = new MemoryStream(bytes))
		using (BinaryReader reader = new BinaryReader(stream)) 
		{
			m_data = new Dictionary<int, RoleTalent>();
			dataCount = reader.ReadInt32();

			for (int i = 0; i < dataCount; i++)
			{
				var vo = new RoleTalent();
                // Rows are 2 Int32s, 12 Singles and 3 strings, which is 56 fixed bytes plus Name,
                // art and Intro.
                vo.ID = reader.ReadInt32();
                vo.Name = reader.ReadString();
                vo.art = reader.ReadString();
                vo.Intro = reader.ReadString();
                vo.Value = reader.ReadSingle();
                vo.LvMax = reader.ReadInt32();
                // All ten level values are present in every row whatever LvMax says. With an LvMax
                // of 3, Lv4 to Lv10 are still read, so the next row starts at the right offset.
                vo.Lv1 = reader.ReadSingle();
                vo.Lv2 = reader.ReadSingle();
                vo.Lv3 = reader.ReadSingle();
                vo.Lv4 = reader.ReadSingle();
                vo.Lv5 = reader.ReadSingle();
                vo.Lv6 = reader.ReadSingle();
                vo.Lv7 = reader.ReadSingle();
                vo.Lv8 = reader.ReadSingle();
                vo.Lv9 = reader.ReadSingle();
                vo.Lv10 = reader.ReadSingle();
                vo.DropPercent = reader.ReadSingle();
       			 
				m_data.Add(vo.ID, vo);
			} 
		}

		return true;
	}
}
