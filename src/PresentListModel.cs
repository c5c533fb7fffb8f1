/*
 * Holds one page of the present box as fetched from URL: the presents on it, two present counts
 * and the highest page number.
 */
using System;
using System.Collections.Generic;

/// <summary>A page of the present box.</summary>
public class PresentListModel : BaseModel
{
	public static string URL = "ajax/present/list";

	public Param result = new Param();

	[Serializable]
	public class Param
	{
		public List<PresentModel.Param> presents = new List<PresentModel.Param>();
		public int userPresentNum;
		public int filteredPresentNum;
		public int pageNumMax;
	}
}
