using System.Collections.Generic;

/// <summary>
/// A view that shows a location's current situation (weather and the like) on the location
/// screen; it names the assets it needs before it is opened.
/// </summary>
public interface ILocationSituationView
{
	void CollectPreloadPath(LocationModel.Param location, LocationSituation situation, ref List<string> path);

	void Open(LocationModel.Param location, LocationSituation situation);
}
