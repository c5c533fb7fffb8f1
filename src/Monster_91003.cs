/*
 * Reuses Monster_1003 behaviour unchanged under its own class and overrides nothing.
 */
using UnityEngine;

public class Monster_91003 : Monster_1003 {
}
