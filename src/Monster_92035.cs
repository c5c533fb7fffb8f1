/*
 * Reuses Monster_2035 behaviour unchanged under its own class and overrides nothing.
 */
using UnityEngine;

public class Monster_92035 : Monster_2035
{
}
