/*
 * Pairs the push device endpoint with the tokens and client version to send.
 */
using UnityEngine;

public class NotificationDeviceModel : BaseModel
{
	public static string URL = "ajax/pushnotification/device/post";
}

public class NotificationSendParam
{
	public string mainToken;
	public string clientVer;
	public string deviceToken;
}
