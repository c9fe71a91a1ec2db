/*
 * Inherits all of its behavior from Gui_ItemTemplate and adds no members.
 */
using UnityEngine;

public class Gui_StorageItemTemplate : Gui_ItemTemplate
{
}
