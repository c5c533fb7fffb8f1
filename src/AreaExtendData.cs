using System;
using UnityEngine;

/// <summary>
/// Per-area settings beyond the quest list: the screen effect, the 2D location view's reception
/// layout, the share house and the slider menu. Loaded from Data/AreaExtendData/&lt;areaId&gt;.
/// </summary>
[Serializable]
public class AreaExtendData
{
	public BasicParam basic_param;
	public ShareHouseParam share_house_param;
	public SliderMenuParam slider_menu_param;

	[Serializable]
	public class BasicParam
	{
		/// <summary>
		/// True when the locations are laid out as 2D buttons over a still picture instead of the 3D
		/// map.
		/// </summary>
		public bool location_view_2d;
		public bool hide_location_event_list_bg;
		public UIEnvironmentScreenEffect ui_environment_screen_effect;
		public Reception reception;

		[Serializable]
		public class UIEnvironmentScreenEffect
		{
			public int effectId;
			public float relativeOffsetX;
			public float relativeOffsetY;
		}

		/// <summary>
		/// Layout of the location buttons of the 2D view.
		/// </summary>
		[Serializable]
		public class Reception
		{
			public float scale = 1f;
			public float marginLeftHasLinkWebBtn;
			public float scaleHasLinkWebBtn = 1f;
			public LocationSettings[] locationSettings;

			[Serializable]
			public class LocationSettings
			{
				/// <summary>
				/// Matched against the location's icon name (prefab) and texture name (anchor).
				/// </summary>
				public string name = string.Empty;
				public string assetPath = string.Empty;
				/// <summary>
				/// A UIAnchor.Side value.
				/// </summary>
				public int side;
				public float offsetX;
				public float offsetY;
			}
		}
	}

	[Serializable]
	public class ShareHouseParam
	{
		public string snsPrefab = string.Empty;
	}

	/// <summary>
	/// Settings of the area's slider menu; the areas here carry none.
	/// </summary>
	[Serializable]
	public class SliderMenuParam
	{
	}

	public static string GetDataPath(int areaId)
	{
		return "Data/AreaExtendData/" + areaId;
	}

	/// <summary>
	/// The area's settings, or null when the area has none.
	/// </summary>
	public static AreaExtendData Load(int areaId)
	{
		TextAsset text = Resources.Load<TextAsset>(GetDataPath(areaId));
		if (text == null)
		{
			return null;
		}
		return Newtonsoft.Json.JsonConvert.DeserializeObject<AreaExtendData>(text.text);
	}
}
