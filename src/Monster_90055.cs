/*
 * Reuses Monster_0055 behaviour unchanged under its own class and overrides nothing.
 */
using UnityEngine;

public class Monster_90055 : Monster_0055
{
}
