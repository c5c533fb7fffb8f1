/*
 * Reuses Monster_2076 behaviour unchanged under its own class and overrides nothing.
 */
using UnityEngine;

public class Monster_92076 : Monster_2076
{
}
