using UnityEngine;

/// <summary>
/// Accessory list of the equipment screen; the area screen removes it with the other equipment
/// screens when it leaves.
/// </summary>
public class UI_AccessoryEquipList : MonoBehaviour
{
}
