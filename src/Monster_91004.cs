/*
 * Reuses Monster_1004 behaviour unchanged under its own class and overrides nothing.
 */
using UnityEngine;

public class Monster_91004 : Monster_1004 {
}
