/*
 * Reuses Monster_0050 behaviour unchanged under its own class and overrides nothing.
 */
using UnityEngine;

public class Monster_90050 : Monster_0050
{
}
