/*
 * Decodes the RoleSkill table, the widest layout here, into a static ID-keyed dictionary. The
 * first Lookup builds it, and each call after that is a dictionary read. A failed byte load caches
 * nothing, so a later Lookup retries.
 */
using System.Collections.Generic;
using System.IO;

public class RoleSkillReader
{
	public static int dataCount = 0;
	private static Dictionary<int, RoleSkill> m_data = null;

	public static RoleSkill Lookup(int key)
	{
		if(m_data == null)
			if(!Load())
				return null;

		RoleSkill obj = null;
		m_data.TryGetValue(key, out obj);
		return obj;
	}

	public static bool Load()
	{
		var bytes = TableBytesLoader.Load("RoleSkill");
		if (bytes == null) 
			return false;
		using (MemoryStream stream = new MemoryStream(bytes))
		using (BinaryReader reader = new BinaryReader(stream)) 
		{
			m_data = new Dictionary<int, RoleSkill>();
			dataCount = reader.ReadInt32();

			for (int i = 0; i < dataCount; i++)
			{
				var vo = new RoleSkill();
                // Each row is 15 Int32s, 9 Singles and 4 strings, which is 96 fixed bytes plus
                // text. Flags such as isFace and isInitiative arrive as Int32, not bool.
                vo.ID = reader.ReadInt32();
                vo.gameID = reader.ReadInt32();
                vo.animID = reader.ReadInt32();
                vo.type = reader.ReadString();
                vo.icon = reader.ReadString();
                vo.audio = reader.ReadInt32();
                vo.audio2 = reader.ReadInt32();
                vo.pre = reader.ReadInt32();
                vo.functions = reader.ReadString();
                vo.introduce = reader.ReadString();
                vo.range = reader.ReadSingle();
                vo.radius = reader.ReadSingle();
                vo.isFace = reader.ReadInt32();
                vo.plan = reader.ReadSingle();
                vo.fhr = reader.ReadSingle();
                vo.expend = reader.ReadSingle();
                vo.CD = reader.ReadSingle();
                vo.duration = reader.ReadSingle();
                // atkFx is a Single in this table, unlike the Int32 field of the same name that
                // RoleReader reads. Each must be read at its own width.
                vo.atkFx = reader.ReadSingle();
                vo.upgradeFx = reader.ReadSingle();
                vo.skillMax = reader.ReadInt32();
                vo.isInitiative = reader.ReadInt32();
                vo.random = reader.ReadInt32();
                vo.level = reader.ReadInt32();
                vo.releseMode = reader.ReadInt32();
                vo.releseEffect = reader.ReadInt32();
                vo.vibrate = reader.ReadInt32();
                vo.vibratePos = reader.ReadInt32();
       			 
				// Lookup hands out this same instance on every call, so changes a caller makes are
				// visible to later lookups.
				m_data.Add(vo.ID, vo);
			} 
		}

		return true;
	}
}
