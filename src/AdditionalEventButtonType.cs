/// <summary>What an extra button of an event location does.</summary>
public enum AdditionalEventButtonType
{
	None = 0,
	WebView = 1,
	Help = 2,
	Scene = 3,
}
