using UnityEngine;

/// <summary>
/// A page shown inside the share house SNS screen (status, visitor list, ...).
/// </summary>
public class UI_ShareHouseSnsViewBase : MonoBehaviour
{
	/// <summary>
	/// Whether the page may be left now; the footer and close button ask before switching.
	/// </summary>
	public virtual bool CanClose()
	{
		return true;
	}
}
