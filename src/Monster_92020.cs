/*
 * Reuses Monster_2020 behaviour unchanged under its own class and overrides nothing.
 */
using UnityEngine;

public class Monster_92020 : Monster_2020
{
}
