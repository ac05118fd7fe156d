/*
 * Data about one death: a damage zone code and the names of the actors that dealt damage, sent as
 * JSON by DeathAction.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeathData
{
    public int DamageZone;
    public List<string> DamageActors;
}
