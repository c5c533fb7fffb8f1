/// <summary>
/// Drives a co-op teammate's character on this device. What the character does arrives in packets
/// from the teammate's device, so this controller never chooses a target of its own; it only keeps
/// the owner's hate clear of gone characters.
/// </summary>
public class NetworkController : ControllerBase
{
	protected override void Awake()
	{
		base.Awake();
		isStopTargeting = true;
	}
}
