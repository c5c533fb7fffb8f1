/*
 * Reuses Monster_2073 behaviour unchanged under its own class and overrides nothing.
 */
using UnityEngine;

public class Monster_92073 : Monster_2073 {
}
