/*
 * An asset describing one chest drop: its sprite, display name, unsigned quantity and item ID,
 * created from the Custom/Drop Item menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Drop Item", menuName = "Custom/Drop Item")]
public class DropItemData : ScriptableObject
{
    public Sprite itemImage;
    public string itemName;
    public uint itemQuantity;
    public uint itemID;
}
