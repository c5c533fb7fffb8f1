/*
 * Reuses Monster_0001 behaviour unchanged under its own class and overrides nothing.
 */
using UnityEngine;

public class Monster_90001 : Monster_0001 {
}
