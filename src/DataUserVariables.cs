/*
 * Maps an integer code to a fixed name by array index; only codes 0 to 4 are valid, and any other
 * code throws.
 */
using UnityEngine;

public static class DataUserVariables
{
    public static string[] InugiCodes = {"Dragon", "FurFly", "Lobo", "Tierra", "Pokecat"};

    public static string GetInugiNameByCode(int Code)
    {
        return InugiCodes[Code];
    }
}
