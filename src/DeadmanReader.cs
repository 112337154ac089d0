/*
 * Turns the Deadman table's bytes from TableBytesLoader into a static dictionary the first time
 * Lookup needs it; later lookups read only the dictionary. The bytes hold a record count and then
 * each record's fields in a fixed order. The read order below must match that layout, or every
 * later field shifts.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Static cache of the Deadman table, keyed by ID and filled on the first Lookup.
/// </summary>
public class DeadmanReader
{
	public static int dataCount = 0;
	private static Dictionary<int, Deadman> m_data = null;

	public static Deadman Lookup(int key)
	{
		// While the bytes are missing, m_data stays null, so each Lookup tries Load again and
		// returns null. A key that is not in the table also returns null.
		if(m_data == null)
			if(!Load())
				return null;

		Deadman obj = null;
		m_data.TryGetValue(key, out obj);
		return obj;
	}

	public static bool Load()
	{
		var bytes = TableBytesLoader.Load("Deadman");
		if (bytes == null) 
			return false;
		using (MemoryStream stream = new MemoryStream(bytes))
		using (BinaryReader reader = new BinaryReader(stream)) 
		{
			m_data = new Dictionary<int, Deadman>();
			dataCount = reader.ReadInt32();

			for (int i = 0; i < dataCount; i++)
			{
				var vo = new Deadman();
                // Fields are read in the record's property order. skillList is one string of
                // MonsterSkill ids; type 3 marks a boss.
                vo.ID = reader.ReadInt32();
                vo.name = reader.ReadString();
                vo.demoID = reader.ReadString();
                vo.introduce = reader.ReadString();
                vo.type = reader.ReadInt32();
                vo.isCol = reader.ReadInt32();
                vo.skillList = reader.ReadString();
                vo.scale = reader.ReadSingle();
                vo.speed = reader.ReadSingle();
                vo.hp = reader.ReadInt32();
                vo.atk = reader.ReadInt32();
                vo.atkSpeed = reader.ReadSingle();
                vo.atkTime = reader.ReadSingle();
                vo.animNum = reader.ReadInt32();
                vo.exp = reader.ReadInt32();
                vo.atkFx = reader.ReadInt32();
                vo.tenacity = reader.ReadInt32();
                vo.tetanic = reader.ReadSingle();
                vo.high = reader.ReadSingle();
                vo.skillRange = reader.ReadSingle();
       			 
				// Dictionary.Add throws on a repeated key, so every ID in the table must be
				// unique.
				m_data.Add(vo.ID, vo);
			} 
		}

		return true;
	}
}
