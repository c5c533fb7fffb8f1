/*
 * Reuses Monster_0013 behaviour unchanged under its own class and overrides nothing.
 */
using UnityEngine;

public class Monster_90013 : Monster_0013 {
}
