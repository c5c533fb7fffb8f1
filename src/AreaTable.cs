/*
 * Reads an area CSV resource into LocalDatas, clearing the list first and returning silently if
 * the resource is missing. It skips the same three header lines as the action-skill loader and
 * uses the third as column keys; each non-comment row becomes one AreaModel.Param.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Area.csv専用テーブル
/// </summary>
public static class AreaTable
{
	public static List<AreaModel.Param> LocalDatas = new List<AreaModel.Param>();

	public static void Load(string path)
	{
		LocalDatas.Clear();
		TextAsset csv = Resources.Load(path) as TextAsset;
		if (csv == null) { return; }
		using (System.IO.StringReader reader = new System.IO.StringReader(csv.text))
		{
			string line = reader.ReadLine();    // 先頭行は多言語設定用なので捨てる
			line = reader.ReadLine();           // 先頭行は列の説明行なので捨てる
			line = reader.ReadLine();           // csvのパーサ用の行なので捨てる
			string[] arr = line.Split(',');
			List<string> keys = arr.ToList();
			AreaModel.Param param;
			while ((line = reader.ReadLine()) != null)
			{
				// Removes spaces and turns each literal backslash-n into a real newline.
				line = line.Replace(" ", string.Empty).Replace("\\n", "\n");
				string[] arg = line.Split(',');
				if (arg[0].Contains("#")) { continue; } // コメントは読み込まない
				param = new AreaModel.Param();
				for (int i = 0; i < arg.Length; i++)
				{
					string val = arg[i];
					// Empty cells are skipped, so those fields keep their defaults.
					if (string.IsNullOrEmpty(val)) { continue; }
					switch (keys[i])
					{
						case "id":
							// int.Parse throws on a non-numeric value, and nothing here catches
							// it.
							param.areaId = int.Parse(val);
							break;
						case "name":
							param.name = val;
							break;
						case "world":
						case "appear":
						case "reward":
						case "rewardNum":
							break;
						case "eventIconPosX":
							param.eventIconPosX = int.Parse(val);
							break;
						case "eventIconPosY":
							param.eventIconPosY = int.Parse(val);
							break;
						case "eventIconName":
							param.eventIconName = val;
							break;
					}
				}
				// Every non-comment row is added, even one without an id, and repeated ids are not
				// merged.
				LocalDatas.Add(param);
			}
		}
	}
}
