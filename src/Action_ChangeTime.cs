/*
 * Adds nothing to GCAction, so every call keeps the base behaviour.
 */
using UnityEngine;

public class Action_ChangeTime : GCAction 
{
    public Action_ChangeTime()
    {
    }
}
