/*
 * Declares no members, so it behaves exactly as GhostGameWidget while giving createDynamicWidget a
 * separate type name it can create.
 */
using UnityEngine;

public class KeyframedWidget : GhostGameWidget
{
}
