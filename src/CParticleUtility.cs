using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class CParticleUtility
{
	private static Dictionary<string, CParticleInfo> particleInfos = null;

	/// <summary>
	/// Infos come from the tab-separated tables under Resources/Particles, read on the first call:
	/// id, isLoop, duration, nextParticle, isRotate, offsetPosition as x,y,z. Lines starting with #
	/// are comments. An unknown id is logged and gives null.
	/// </summary>
	public static CParticleInfo GetParticleInfobyID(string id)
	{
		if (particleInfos == null)
		{
			particleInfos = new Dictionary<string, CParticleInfo>();
			foreach (TextAsset table in Resources.LoadAll<TextAsset>("Particles"))
			{
				foreach (string line in table.text.Split('\n'))
				{
					string[] cells = line.TrimEnd('\r').Split('\t');
					if (line.StartsWith("#") || cells.Length < 6)
						continue;
					string[] offset = cells[5].Split(',');
					CParticleInfo info = new CParticleInfo();
					info.isLoop = bool.Parse(cells[1]);
					info.duration = float.Parse(cells[2], CultureInfo.InvariantCulture);
					info.nextParticle = cells[3];
					info.isRotate = bool.Parse(cells[4]);
					info.offsetPosition = new Vector3(float.Parse(offset[0], CultureInfo.InvariantCulture), float.Parse(offset[1], CultureInfo.InvariantCulture), float.Parse(offset[2], CultureInfo.InvariantCulture));
					particleInfos[cells[0]] = info;
				}
			}
		}

		CParticleInfo particleInfo;
		if (!particleInfos.TryGetValue(id, out particleInfo))
			Debug.LogError("No particle info: " + id);
		return particleInfo;
	}
}
