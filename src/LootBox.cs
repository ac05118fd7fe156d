/*
 * A gacha box. Opening it, for one pull or ten, plays its opening animation (the Animator's "Open"
 * trigger), which GachaManager and GachaSystem wait 3.5 s for before they show the drops.
 */
using UnityEngine;

public class LootBox : MonoBehaviour
{
    public void OpenLootBox1()
    {
        GetComponent<Animator>().SetTrigger("Open");
    }

    public void OpenLootBox10()
    {
        GetComponent<Animator>().SetTrigger("Open");
    }
}
