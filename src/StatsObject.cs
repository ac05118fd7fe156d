/*
 * Asset storing coin and other counts shared by whatever references it.
 */
using UnityEngine;


[CreateAssetMenu(menuName ="ScriptableObject/GameStats", fileName="Stats")]
public class StatsObject : ScriptableObject
{
    public int Coins;
    public int Other;
}
