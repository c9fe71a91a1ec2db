/*
 * Shows the player's level on every update as the profile's star count plus its rank star offset.
 */
using UnityEngine;

public class Gui_ExperienceBar : Gui {

    //vars
    public UILabel levelText;

    
    protected override void localUpdate()
    {
        levelText.text = (myProfileManager.currentProfile.Stars + myProfileManager.currentProfile.RankStarOffset).ToString();
    }
}
