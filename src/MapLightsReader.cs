/*
 * Turns the MapLights table into a static Id-keyed dictionary that the first Lookup fills. A null
 * byte array leaves it unloaded, so later lookups try again.
 */
using System.Collections.Generic;
using System.IO;

public class MapLightsReader
{
	public static int dataCount = 0;
	private static Dictionary<int, MapLights> m_data = null;

	public static MapLights Lookup(int key)
	{
		if(m_data == null)
			if(!Load())
				return null;

		MapLights obj = null;
		m_data.TryGetValue(key, out obj);
		return obj;
	}

	public static bool Load()
	{
		var bytes = TableBytesLoader.Load("MapLights");
		if (bytes == null) 
			return false;
		using (MemoryStream stream = new MemoryStream(bytes))
		using (BinaryReader reader = new BinaryReader(stream)) 
		{
			m_data = new Dictionary<int, MapLights>();
			dataCount = reader.ReadInt32();

			for (int i = 0; i < dataCount; i++)
			{
				var vo = new MapLights();
                // Row layout is an Int32 Id, the lightColor string, two Singles and two Int32s.
                // That makes 20 fixed bytes per row plus the string.
                vo.Id = reader.ReadInt32();
                vo.lightColor = reader.ReadString();
                vo.intensity = reader.ReadSingle();
                vo.ambientIntensity = reader.ReadSingle();
                vo.bgm = reader.ReadInt32();
                vo.environmentMusic = reader.ReadInt32();
       			 
				m_data.Add(vo.Id, vo);
			} 
		}

		return true;
	}
}
