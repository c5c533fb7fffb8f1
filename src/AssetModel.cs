/*
 * Holds one loaded Unity asset with the AssetBundle it came from and a version number. It also
 * groups static helpers that turn numeric ids or names into relative asset path strings. Numeric
 * ids are zero-padded with PadLeft or format strings, and several builders sort ids into a
 * four-digit folder taken from id / 10000. Most helpers work only on their arguments. The
 * exceptions are the monster AI builders, which also read QuestGenerateModel or a Monster
 * instance, and the atlas version lookup, which loads a text list from Resources on each call.
 */
using System;
using UnityEngine;

/// <summary>
/// Serializable entry that AssetsModel stores under string keys.
/// </summary>
[Serializable]
public class AssetModel : BaseModel
{
	public UnityEngine.Object asset;

	public AssetBundle assetBundle;

	/// <summary>
	/// Stays at -1 until a caller assigns a version.
	/// </summary>
	public int version = -1;

	/// <summary>
	/// Does nothing when no bundle is held. The flag goes straight to AssetBundle.Unload, where
	/// true also destroys objects already loaded from the bundle and false keeps them alive. The
	/// assetBundle field keeps its reference after unloading.
	/// </summary>
	public void UnloadAssetBundle(bool unloadAllLoadedObjects)
	{
		if (assetBundle != null)
		{
			assetBundle.Unload(unloadAllLoadedObjects);
		}
	}

	public static class StageData
	{
		public static string GetAssetPath(int stageDataIndex)
		{
			// Pads the index to eight digits, so 42 gives "Stage/00000042.asset".
			return "Stage/" + stageDataIndex.ToString().PadLeft(8, '0') + ".asset";
		}
	}

	public static class FieldTable
	{
		public static string GetAssetPath(int stageDataIndex)
		{
			// Uses the same eight-digit padding as StageData, but under FieldTable with a .txt
			// extension: 42 gives "FieldTable/00000042.txt".
			return "FieldTable/" + stageDataIndex.ToString().PadLeft(8, '0') + ".txt";
		}
	}

	public static class MapChip
	{
		public static string GetCommonAssetPath(int mapchipCommonIndex)
		{
			// Pads to four digits, so 3 gives "MapChip/3d/0003_common".
			return "MapChip/3d/" + mapchipCommonIndex.ToString().PadLeft(4, '0') + "_common";
		}

		public static string GetCommonAssetName(int mapchipCommonIndex)
		{
			// Flattens the common path into one name by replacing slashes with underscores: 3
			// gives "MapChip_3d_0003_common".
			return AssetModel.MapChip.GetCommonAssetPath(mapchipCommonIndex).Replace("/", "_");
		}

		public static string GetPrefabAssetPath(int mapchipIndex)
		{
			// The folder is the index divided by 10000 and padded to four digits, and the file
			// name keeps the full eight-digit index. So 12345678 gives
			// "MapChip/3d/1234/Models/mdl_bg_12345678.fbx", and 50001 gives folder "0005" and
			// "mdl_bg_00050001.fbx".
			return string.Concat(new string[]
			{
				"MapChip/3d/",
				(mapchipIndex / 10000).ToString().PadLeft(4, '0'),
				"/Models/mdl_bg_",
				mapchipIndex.ToString().PadLeft(8, '0'),
				".fbx"
			});
		}

		public static string GetAttributeTextureAssetPath(int mapchipIndex)
		{
			// Uses the same folder bucketing as the prefab path, but under AttributeTextures with
			// a tex_attr_ prefix and .png.
			return string.Concat(new string[]
			{
				"MapChip/3d/",
				(mapchipIndex / 10000).ToString().PadLeft(4, '0'),
				"/AttributeTextures/tex_attr_",
				mapchipIndex.ToString().PadLeft(8, '0'),
				".png"
			});
		}

		public static string GetMiniMapTextureAssetPath(int mapchipIndex)
		{
			return string.Concat(new string[]
			{
				"MapChip/3d/",
				(mapchipIndex / 10000).ToString().PadLeft(4, '0'),
				"/MiniMapTextures/tex_mini_",
				mapchipIndex.ToString().PadLeft(8, '0'),
				".png"
			});
		}

		public static string GetMiniMapLineTextureAssetPath(int mapchipIndex)
		{
			// Same folder and name as the minimap texture, with "_a" before the extension:
			// 12345678 gives ".../tex_mini_12345678_a.png".
			return string.Concat(new string[]
			{
				"MapChip/3d/",
				(mapchipIndex / 10000).ToString().PadLeft(4, '0'),
				"/MiniMapTextures/tex_mini_",
				mapchipIndex.ToString().PadLeft(8, '0'),
				"_a.png"
			});
		}
	}

	public static class MapModel
	{
		/// <summary>
		/// Names are inserted as given, with no padding or escaping, so a name containing slashes
		/// adds folders.
		/// </summary>
		public static string GetPrefabAssetPath(string mapModelName)
		{
			return "FieldTable/Model/Models/" + mapModelName + ".fbx";
		}

		public static string GetAttributeTextureAssetPath(string mapModelName)
		{
			return "FieldTable/Model/AttributeTextures/tex_attr_" + mapModelName + ".png";
		}

		public static string GetMiniMapTextureAssetPath(string mapModelName)
		{
			return "FieldTable/Model/MiniMapTextures/tex_mini_" + mapModelName + ".png";
		}

		public static string GetMiniMapLineTextureAssetPath(string mapModelName)
		{
			// The "a" follows the name directly with no underscore: "river" gives
			// "FieldTable/Model/MiniMapTextures/tex_mini_rivera.png".
			return "FieldTable/Model/MiniMapTextures/tex_mini_" + mapModelName + "a.png";
		}
	}

	public static class PlacementObject
	{
		public static string GetPrefabAssetPath(int mapchipIndex)
		{
			// Uses the same id / 10000 bucketing as map chips: 20003 gives
			// "StagePlacementObject/0002/Prefabs/obj_00020003.prefab".
			return string.Concat(new string[]
			{
				"StagePlacementObject/",
				(mapchipIndex / 10000).ToString().PadLeft(4, '0'),
				"/Prefabs/obj_",
				mapchipIndex.ToString().PadLeft(8, '0'),
				".prefab"
			});
		}
	}

	public static class Data
	{
		public static string GetBytesAssetPath(string name)
		{
			return "Data/" + name + ".bytes";
		}
	}

	public static class Monster
	{
		/// <summary>
		/// Holds the same directory string that the AI path builders below write inline.
		/// </summary>
		private const string AIDirectoryPath = "Data/AISystem/Monster/";

		/// <summary>
		/// Holds the same value as the literal 100 used in IsCommonAI and in the modulo inside
		/// GetAiAssetPath.
		/// </summary>
		private const int CommonAINumber = 100;

		public static string GetAssetPath(int modelId)
		{
			return "Character/Prefabs/Monster/mns_" + modelId.ToString().PadLeft(8, '0') + ".prefab";
		}

		/// <summary>
		/// Suffix parts are joined with underscores and placed after one more underscore. So (5,
		/// "a", "b") gives "mns_00000005_a_b.prefab", and with no suffix arguments the name ends in
		/// "mns_00000005_.prefab".
		/// </summary>
		public static string GetAssetPath(int modelId, params string[] suffix)
		{
			string joinedSuffix = string.Join("_", suffix);
			return "Character/Prefabs/Monster/mns_" + modelId.ToString().PadLeft(8, '0') + "_" + joinedSuffix + ".prefab";
		}

		public static string GetMotionAssetPath(int monsterId, string animationName)
		{
			// Integer division followed by multiplication zeroes the last digit, so ids that
			// differ only in that digit share one animation folder: 1234567 becomes folder
			// "01234560".
			return "Character/Models/Monster/" + (monsterId / 10 * 10).ToString().PadLeft(8, '0') + "/Animations/" + animationName + ".anim";
		}

		public static string GetThumbnailAssetPath(int monsterId)
		{
			// "D8" pads the same way as PadLeft(8, '0') for non-negative ids: 42 gives
			// "mns_00000042.png".
			return "TexturesDL/Monster/ThumbnailTextures/mns_" + monsterId.ToString("D8") + ".png";
		}

		public static string GetHelperMonsterAiAssetPath(int aiId)
		{
			// The id is appended without padding: 7 gives "AI_Helper7.asset".
			return "Data/AISystem/Monster/" + "AI_Helper" + aiId + ".asset";
		}

		public static bool IsCommonAI(int ai)
		{
			// Any value of 100 or more counts as common, with no upper bound.
			return 100 <= ai;
		}

		/// <summary>
		/// Derives size, type and origin flag from the id alone, then hands all three to the
		/// four-argument overload.
		/// </summary>
		public static string GetAiAssetPath(int monsterId, int ai)
		{
			// The size is the id divided by 10000000, so 12345678 gives 1.
			int size = monsterId / 10000000;
			int type = QuestGenerateModel.Stage.EnemyParam.GetMonsterType(monsterId);
			bool isKoreaOrigin = AssetModel.Monster.IsKoreaOrigin(monsterId);
			return AssetModel.Monster.GetAiAssetPath(size, type, ai, isKoreaOrigin);
		}

		public static string GetAiAssetPath(global::Monster monster)
		{
			bool isKoreaOrigin = AssetModel.Monster.IsKoreaOrigin(monster.MonsterId);
			// Takes size, type and AI straight from the Monster's fields instead of deriving them
			// from the id. Only the origin flag is still computed, from MonsterId.
			return AssetModel.Monster.GetAiAssetPath((int)monster.sizeType, monster.MonsterType, monster.MonsterAi, isKoreaOrigin);
		}

		public static string GetAiAssetPath(int size, int type, int ai, bool isKoreaOrigin)
		{
			string aiPath = string.Empty;
			// A common AI ignores size, type and origin and keeps only its last two digits: 105
			// gives "AI_Common05.asset", and 205 also gives "AI_Common05.asset".
			if (AssetModel.Monster.IsCommonAI(ai))
			{
				aiPath = "Data/AISystem/Monster/" + "AI_Common" + (ai % 100).ToString("00") + ".asset";
			}
			else
			{
				// Otherwise the name joins an optional "9" for the flag, the size unpadded, the
				// type as three digits and the ai as two. Size 1, type 23 and ai 4 give
				// "AI9102304.asset" with the flag set and "AI102304.asset" without it.
				aiPath = "Data/AISystem/Monster/" + "AI" + ((!isKoreaOrigin) ? string.Empty : "9") + size.ToString("0") + type.ToString("000") + ai.ToString("00") + ".asset";
			}
			return aiPath;
		}

		public static bool IsKoreaOrigin(int monsterId)
		{
			// Checks the three digits just above the lowest four. For 10090001, 10090001 / 10000
			// is 1009 and 1009 % 1000 is 9, so it returns true; 10010001 gives 1 and returns
			// false.
			return monsterId / 10000 % 1000 == 9;
		}
	}

	public static class MonsterBook
	{
		public static string GetBgPath()
		{
			return "OutGame/MonsterBook/Prefabs/MonsterBook_UI.prefab";
		}
	}

	public static class Effect
	{
		public static string GetAssetPath(int effectId)
		{
			return "Effect/ef_" + effectId.ToString().PadLeft(8, '0') + ".prefab";
		}

		public static string GetUnionAssetPath()
		{
			// Returns a bare folder name rather than a file path, unlike GetAssetPath.
			return "Effect";
		}
	}

	public static class SoulBoard
	{
		public static string GetAssetPath(string assetName)
		{
			return "SoulBoard/Prefabs/" + assetName + ".prefab";
		}
	}

	public static class WeaponBullet
	{
		public static string GetAssetPath(int id)
		{
			return "WeaponBullet/Prefabs/wep_blt_" + id.ToString().PadLeft(8, '0') + ".prefab";
		}

		public static string GetUnionAssetPath()
		{
			return "WeaponBullet/Prefabs";
		}
	}

	public static class List
	{
		public static class BulkDownload
		{
			public static string GetStartupAssetPath()
			{
				return "List/BulkDownload/Startup_v6.txt";
			}
		}
	}

	public static class StageTalkEvent
	{
		public static string GetAssetPath()
		{
			return "TexturesDL/StageTalkEvent/TalkBg/Atlas/stage_talk_event_atlas.prefab";
		}
	}

	public static class CountdownCalendar
	{
		public static string GetMainAssetPath(string prefabName)
		{
			return "OutGame/Countdown/Prefab/" + prefabName + ".prefab";
		}

		public static string GetUIAssetPath()
		{
			return "OutGame/Countdown/CalendarBase.prefab";
		}

		public static string GetNumAtlasAssetPath(string eventName)
		{
			return "OutGame/Countdown/Atlas/" + eventName + "_NumAtlas.prefab";
		}

		public static string GetCalendarAtlasAssetPath(string eventName)
		{
			return "OutGame/Countdown/Atlas/" + eventName + "_CalendarAtlas.prefab";
		}

		public static string GetCompleteTextureAssetPath(string eventName)
		{
			return "OutGame/Countdown/Texture/" + eventName + "_Complete.png";
		}
	}

	public static class Quest
	{
		public static string GetInfoAssetPath(string textureName)
		{
			return string.Format("TexturesDL/Info/{0}.png", textureName);
		}

		public static string GetLogoAssetPath(string logoPrefabName)
		{
			return string.Format("Logo/Prefabs/{0}.prefab", logoPrefabName);
		}

		public static string GetResultTextureAssetPath(string textureName)
		{
			return string.Format("TexturesDL/Result/{0}.png", textureName);
		}
	}

	public static class CoopQuest
	{
		public static string GetCampaignIconAssetPath(string iconName)
		{
			// The icon name is appended as given, so any file extension must already be part of
			// it.
			return "TexturesDL/CoopQuest/CampaignListIcon/" + iconName;
		}
	}

	public static class Sound
	{
		public static string GetAssetPath(string seName)
		{
			return "Sound/SE/" + seName + ".wav";
		}

		public static string GetDirectoryPath()
		{
			return "Sound/SE";
		}

		public static string GetUnionAssetPath()
		{
			return "Sound/SE_v2";
		}

		public static string GetBGMAssetPath(string seName)
		{
			// Despite the parameter name, builds a path under Sound/BGM rather than Sound/SE.
			return "Sound/BGM/" + seName + ".wav";
		}
	}

	public static class Location
	{
		public static class Dialog
		{
			public static string GetRelationAssetPath(string imgName)
			{
				return string.Format("TexturesDL/Relation/{0}.png", imgName);
			}
		}
	}

	public static class LocationEventStamp
	{
		private const string ROOT = "Location/EventStamp/Prefab/";

		public static string GetAssetPath(string name)
		{
			return ROOT + name + ".prefab";
		}
	}

	public static class NGUIAtlas
	{
		public const string ROOT_DIRECTORY = "NGUIAtlas/";

		public static string GetAssetPath(string atlasName, int version)
		{
			// The version number follows the name with no separator: ("Common", 2) gives
			// "NGUIAtlas/Common2.prefab".
			return AssetModel.NGUIAtlas.ROOT_DIRECTORY + atlasName + version + ".prefab";
		}

		public static string GetAtlasListPath()
		{
			return "UI/Data/ExtendAtlasList_kr";
		}

		/// <summary>
		/// Loads the atlas list text from Resources on every call and expects lines of the form
		/// "name,version". The first line whose name appears anywhere in path as "/name.prefab"
		/// supplies the parsed version. If no line matches, the result stays 1. For example, a line
		/// "Common,3" and a path ending in "/Common.prefab" give 3.
		/// </summary>
		public static int GetAtlasVersion(string path)
		{
			int result = 1;
			TextAsset textAsset = (TextAsset)Resources.Load(AssetModel.NGUIAtlas.GetAtlasListPath());
			string[] lines = textAsset.text.Split(new char[]
			{
				'\n'
			});
			for (int i = 0; i < lines.Length; i++)
			{
				string[] nameAndVersion = lines[i].Split(new char[]
				{
					','
				});
				if (path.Contains("/" + nameAndVersion[0] + ".prefab"))
				{
					result = int.Parse(nameAndVersion[1]);
					break;
				}
			}
			return result;
		}
	}

	public static class SkillCamera
	{
		public static string GetAssetPath(string name)
		{
			return "Character/Animations/Camera/" + name + ".prefab";
		}

		/// <summary>
		/// Builds a new list in the same order as names; an empty input gives an empty list.
		/// </summary>
		public static System.Collections.Generic.List<string> GetAssetPaths(System.Collections.Generic.List<string> names)
		{
			System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
			for (int i = 0; i < names.Count; i++)
			{
				list.Add(AssetModel.SkillCamera.GetAssetPath(names[i]));
			}
			return list;
		}
	}

	public static class AutoMode
	{
		public static string GetAIAssetPath(int ai)
		{
			string aiPath = string.Empty;
			// Pads to six digits: 42 gives "AutoModeAI_000042.asset".
			aiPath = "Data/AISystem/Player/AutoModeAI_" + ai.ToString("000000") + ".asset";
			return aiPath;
		}
	}

	public static class FriendAI
	{
		public static string GetAIAssetPath(string assetName)
		{
			// Builds the path directly under Data/, not under Data/AISystem like the other AI
			// builders.
			return "Data/" + assetName + ".asset";
		}
	}

	public static class StageAI
	{
		public static string GetAIAssetPath(string assetName)
		{
			return "Data/AISystem/Stage/" + assetName + ".asset";
		}
	}

	public static class JetTravel
	{
		public static string GetBGPath(string name)
		{
			return "OutGame/Travel/" + name + ".prefab";
		}

		public static string GetImageBGPath(string name)
		{
			return "Area/Event/" + name + ".png";
		}

		public static string GetImageEventBannerPath(string name)
		{
			return "OutGame/Travel/Banner/" + name + ".png";
		}

		public static string GetDifficultyTitlePath(string name)
		{
			return "OutGame/Travel/UI/" + name + ".prefab";
		}

		public static string GetTopCampaignIconPath(string name)
		{
			return "OutGame/Travel/Campaign/Top/" + name + ".prefab";
		}

		public static string GetLocationCampaignIconPath(string name)
		{
			return "OutGame/Travel/Campaign/Location/" + name + ".prefab";
		}

		public static string GetPriceCampaignIconPath(string name)
		{
			return "OutGame/Travel/Campaign/Price/" + name + ".prefab";
		}

		public static string GetButtonCampaignIconPath(string name)
		{
			return "OutGame/Travel/Campaign/Button/" + name + ".prefab";
		}
	}

	public static class CutScene
	{
		public static string GetCutScenePath(string name)
		{
			return "CutScene/Prefabs/" + name + ".prefab";
		}
	}

	public static class LoadingSpriteAnimation
	{
		public static string GetPath(string name)
		{
			return string.Format("OutGame/Loading/{0}.prefab", name);
		}
	}

	public static class AdvancedJob
	{
		public static string GetHintTextureAssetPath(int id)
		{
			// "D3" pads to three digits, so 7 gives "img_hint007.png"; ids above 999 keep all
			// their digits.
			return string.Format("TexturesDL/AdvancedJob/Hint/img_hint{0:D3}.png", id);
		}
	}

	public static class Register
	{
		public static string GetFirstDownloadListPath()
		{
			return "Register/FirstDownload";
		}
	}
}
