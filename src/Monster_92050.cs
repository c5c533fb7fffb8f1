/*
 * Reuses Monster_2050 behaviour unchanged under its own class and overrides nothing.
 */
using UnityEngine;

public class Monster_92050 : Monster_2050
{
}
