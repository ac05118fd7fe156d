/*
 * Carries the number that pairs a pet with its player.
 */
using UnityEngine;

public class ID_Player : MonoBehaviour
{
    public int ID;
}
