/*
 * Holds the player's options as one serializable Param. Param is a set of plain fields with
 * defaults that a fresh instance already carries, enums for the choices, and read-only properties
 * that turn raw values into answers for the UI. The same Param is the result of the server call at
 * URL and is also what Load and Save keep on the device as JSON under their own PlayerPrefs key.
 * Positions left at Unknown follow the handedness, so a fresh config already places them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The player's options (sound, camera, layout, graphics, sorting), kept on the server.</summary>
public class ConfigModel : BaseModel
{
	public static string URL = "ajax/user/config";

	public Param result = new Param();

	[Serializable]
	public class Param
	{
		public enum GraphicsModeType
		{
			Quality = 0,
			Performance = 1,
		}

		public enum HandednessType
		{
			R = 0,
			L = 1,
		}

		/// <summary>
		/// Unknown is 0, so a position that was never set, or is missing from the JSON, follows
		/// handednessType instead of a fixed side.
		/// </summary>
		public enum FriendIconPos
		{
			Unknown = 0,
			R,
			L,
		}

		public enum MiniMapPos
		{
			Unknown = 0,
			R,
			L,
		}

		public enum SkillButtonPos
		{
			Unknown = 0,
			R,
			L,
		}

		public enum SkillButtonDispType
		{
			Valid = 0,
			Invalid = 1,
		}

		/// <summary>0 is off; higher values shake more.</summary>
		public enum CameraShakeType
		{
			None = 0,
			Weak = 1,
			Middle = 2,
			Strong = 3,
		}

		public enum CommunicationType
		{
			Emoticon = 0,
			Stamp = 1,
		}

		public enum NoHelperLocation
		{
			Down = 0,
			Up = 1,
		}

		public enum SortOrder
		{
			ASC = 0,
			DESC = 1,
		}

		public enum SortTypeCharacter
		{
			Date = 0,
			Level,
			Rare,
			Cost,
			Hp,
			Sp,
			Atk,
			Def,
			Hit,
		}

		public enum SortTypeExBoard
		{
			Date = 0,
			Rare,
			Cost,
			Hp,
			Sp,
			Atk,
			Def,
			Hit,
		}

		public enum SortTypeMonsterBook
		{
			Id = 0,
			Name,
			Race,
		}

		public enum FilterTypeMonsterBook
		{
			None = 0,
			Seen,
			Defeated,
			Rewarded,
		}

		/// <summary>
		/// Character filters in blocks: weapon types (by value), then tribes, rarities (five plain,
		/// five evolved), event types and elements, each block starting at its first member.
		/// </summary>
		public enum FilterTypeCharacter
		{
			WEAPON_NONE = 0,
			TRIBE_NONE = 100,
			RARE_C = 200,
			EVENT_NONE = 300,
			ELEMENT_NONE = 400,
			ELEMENT_FIRE = 401,
		}

		public float volumeBgm = 1f;
		public float volumeSe = 1f;
		public float volumeVoice = 1f;
		public float cameraRotate = 0.5f;
		public float cameraSlide = 0.5f;
		public float cameraDefaultDistanceRate = 0.5f;
		public float qualityFPS = 1f;
		public float sliderMonsterAdviceFrequency = 0.5f;
		/// <summary>
		/// Kept as an int, not as the enum, and CameraShake casts it. A value outside 0 to 3
		/// therefore comes back as an unnamed enum value. The default, Strong, is 3.
		/// </summary>
		public int cameraShake = (int)CameraShakeType.Strong;
		public bool cameraZoom = true;
		public bool cameraAttackHitZoomIn = true;
		public GraphicsModeType graphicsMode = GraphicsModeType.Quality;
		public HandednessType handednessType = HandednessType.R;
		public FriendIconPos friendIcon = FriendIconPos.Unknown;
		public MiniMapPos miniMap = MiniMapPos.Unknown;
		public SkillButtonPos skillButtonPos = SkillButtonPos.Unknown;
		public SkillButtonDispType skillButton = SkillButtonDispType.Valid;
		public CommunicationType commyunicationType = CommunicationType.Emoticon;
		public NoHelperLocation noHelperLocation = NoHelperLocation.Down;
		public bool isLowMultiMode;
		public bool isTownSaveCameraPos;
		public bool isTownFastLoad;
		public bool doAggregateDamage;
		public bool doAggregateDamageDigit;
		public bool doAggregateCriticalDamage;
		public bool isShowCoopPatyFollow = true;
		public bool isAlwaysRandomMatching;
		public bool readCommunityAgreementKr;
		public bool isVisibleWeakResist = true;
		public bool isValidSkillProduction = true;
		public bool showFavoriteCharaOnly;

		public CameraShakeType CameraShake
		{
			get { return (CameraShakeType)cameraShake; }
		}

		public bool IsValidSkillButton
		{
			get { return skillButton == SkillButtonDispType.Valid; }
		}

		/// <summary>Unset positions follow the handedness: right-handed players get them on the left.</summary>
		public bool IsMiniMapLeft
		{
			// Example: with miniMap at Unknown, a right-handed player gets true (left) and a
			// left-handed player gets false.
			get { return miniMap == MiniMapPos.Unknown ? handednessType == HandednessType.R : miniMap == MiniMapPos.L; }
		}

		public bool IsFriendIconLeft
		{
			get { return friendIcon == FriendIconPos.Unknown ? handednessType == HandednessType.R : friendIcon == FriendIconPos.L; }
		}

		public bool IsSkillButtonLeft
		{
			// Unlike the minimap and the friend icon, an unset skill button goes to the player's
			// own hand side: Unknown with handedness L gives true.
			get { return skillButtonPos == SkillButtonPos.Unknown ? handednessType == HandednessType.L : skillButtonPos == SkillButtonPos.L; }
		}

		/// <summary>Quality mode draws everything; performance mode leaves out shadows and extras.</summary>
		public bool IsRenderingAll
		{
			get { return graphicsMode == GraphicsModeType.Quality; }
		}

		const string PREFS_KEY = "Config";

		/// <summary>The options kept on the device, or the defaults.</summary>
		public static Param Load()
		{
			// An empty string is the default here, so a missing key and a stored empty string both
			// end at the defaults below.
			string json = PlayerPrefs.GetString(PREFS_KEY, string.Empty);
			if (!string.IsNullOrEmpty(json))
			{
				try
				{
					// Bad JSON throws a JsonException, which is swallowed below, and a literal
					// null deserializes to null. Either way the defaults are returned, and any
					// other exception still propagates.
					var param = Newtonsoft.Json.JsonConvert.DeserializeObject<Param>(json);
					if (param != null) return param;
				}
				catch (Newtonsoft.Json.JsonException)
				{
				}
			}
			return new Param();
		}

		public void Save()
		{
			// Writes the whole object, public readable properties as well as fields.
			// PlayerPrefs.Save then writes to disk at once instead of waiting for the application
			// to quit.
			PlayerPrefs.SetString(PREFS_KEY, Newtonsoft.Json.JsonConvert.SerializeObject(this));
			PlayerPrefs.Save();
		}

		/// <summary>qualityFPS 0..1 picks 30 or 60 frames a second.</summary>
		public int GetTargetFrameRate()
		{
			// Example: 0.5 and the default 1 give 60, and 0.49 gives 30. Values outside 0..1 are
			// not clamped; they just land on one side of 0.5.
			return qualityFPS >= 0.5f ? 60 : 30;
		}
	}
}
