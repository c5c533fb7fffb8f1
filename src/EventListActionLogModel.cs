using System;

/// <summary>Log of how the player reached the event list and which event they opened.</summary>
public class EventListActionLogModel : BaseModel
{
	public static string URL = "ajax/log/eventlist";

	/// <summary>Where the player came to the event list from.</summary>
	public enum eRefererType
	{
		None = 0,
		Normal = 1,
		WebView = 2,
	}

	public class Request
	{
		/// <summary>0: the list was opened, 1: an event of it was opened.</summary>
		public int logType;
		public int referer;
		public int areaId;
		public int locationId;

		public void SetupEventList(UserActionLog.EventList.Status status)
		{
			logType = 0;
			referer = (int)status.referer;
			areaId = status.areaId;
		}

		public void SetupEventDetail(UserActionLog.EventList.Status status)
		{
			logType = 1;
			referer = (int)status.referer;
			areaId = status.areaId;
			locationId = status.detail.locationId;
		}
	}
}
