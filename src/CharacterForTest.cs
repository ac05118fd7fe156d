/*
 * Holds a pair of hit point bounds set in the Inspector, and nothing here reads them.
 */
using UnityEngine;

public class CharacterForTest : MonoBehaviour
{
    public float hp_Min, hp_Max;
}
