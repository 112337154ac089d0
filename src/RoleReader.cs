/*
 * Decodes the Role table into a static dictionary keyed by ID. The first Lookup builds it from
 * bytes supplied by TableBytesLoader and then serves every later request from memory.
 */
using System.Collections.Generic;
using System.IO;

public class RoleReader
{
	public static int dataCount = 0;
	private static Dictionary<int, Role> m_data = null;

	public static Role Lookup(int key)
	{
		if(m_data == null)
			if(!Load())
				return null;

		Role obj = null;
		m_data.TryGetValue(key, out obj);
		return obj;
	}

	public static bool Load()
	{
		var bytes = TableBytesLoader.Load("Role");
		if (bytes == null) 
			return false;
		using (MemoryStream stream = new MemoryStream(bytes))
		using (BinaryReader reader = new BinaryReader(stream)) 
		{
			m_data = new Dictionary<int, Role>();
			// dataCount is set here, before any row is parsed, and stays public, reflecting the
			// header of the most recent load even if a later row fails.
			dataCount = reader.ReadInt32();

			for (int i = 0; i < dataCount; i++)
			{
				var vo = new Role();
                // Each row is 3 Int32s, 8 Singles and 7 strings, which is 44 fixed bytes plus
                // text. In this table atkFx is an Int32.
                vo.ID = reader.ReadInt32();
                vo.name = reader.ReadString();
                vo.demoID = reader.ReadString();
                vo.introduce = reader.ReadString();
                vo.unlock = reader.ReadString();
                vo.unlockNum = reader.ReadInt32();
                vo.hp = reader.ReadSingle();
                vo.mp = reader.ReadSingle();
                vo.gameSkill = reader.ReadString();
                vo.mainAttr = reader.ReadString();
                vo.strength = reader.ReadSingle();
                vo.wit = reader.ReadSingle();
                vo.agility = reader.ReadSingle();
                vo.atkFx = reader.ReadInt32();
                vo.atkSpeed = reader.ReadSingle();
                vo.atk = reader.ReadSingle();
                vo.moveSpeed = reader.ReadSingle();
                vo.trait = reader.ReadString();
       			 
				m_data.Add(vo.ID, vo);
			} 
		}

		return true;
	}
}
