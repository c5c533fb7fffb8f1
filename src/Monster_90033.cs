/*
 * Reuses Monster_0033 behaviour unchanged under its own class and overrides nothing.
 */
using UnityEngine;

public class Monster_90033 : Monster_0033 {

}
