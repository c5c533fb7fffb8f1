/*
 * Reuses Monster_2077 behaviour unchanged under its own class and overrides nothing.
 */
using UnityEngine;

public class Monster_92077 : Monster_2077
{
}
