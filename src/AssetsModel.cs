/*
 * Model carrying a string-keyed dictionary of AssetModel results, created empty.
 */
using System.Collections.Generic;

public class AssetsModel : BaseModel
{
	public Dictionary<string, AssetModel> results = new Dictionary<string, AssetModel>();
}
