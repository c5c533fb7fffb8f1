/// <summary>
/// Request body for the comment update; comment starts empty, not null.
/// </summary>
public class UserUpadateCommentSendParam
{
	public string comment = string.Empty;
}
