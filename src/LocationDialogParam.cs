using System;
using System.Collections.Generic;

/// <summary>
/// Reply of the location dialog request: the title, text and choices of the dialog a location
/// opens instead of its quest list.
/// </summary>
public class LocationDialogParam : BaseModel
{
	public static string URL = "ajax/location/dialog";

	public Param result = new Param();

	public class Param
	{
		public LocationDialog locationDialog = new LocationDialog();
	}

	public class LocationDialog
	{
		public int locationId;
		public string title = string.Empty;
		public string message = string.Empty;
		public List<string> choices = new List<string>();
	}

	public static string GetAssetPath(int locationId)
	{
		return string.Format("OutGame/LocationDialog/UI_LocationDialog_{0}.prefab", locationId);
	}
}
