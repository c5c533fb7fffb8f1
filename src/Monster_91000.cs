/*
 * Reuses Monster_1000 behaviour unchanged under its own class and overrides nothing.
 */
using UnityEngine;

public class Monster_91000 : Monster_1000 {
}
