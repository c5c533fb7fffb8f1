using UnityEngine;

/// <summary>
/// The ticket count window of an event board quest location.
/// </summary>
public class UI_EventBoardQuestTicketWindow : MonoBehaviour
{
}
