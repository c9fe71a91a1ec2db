/*
 * Shows one feedback light whose sprite follows a four-value state. Texture names come from XML
 * attributes at init, other code writes newState, and each update copies newState into
 * currentState and swaps the sprite only when the two differ.
 */
using UnityEngine;

internal class Light_Indicator : GhostGameWidget
{
    public enum LightState
    {
        OFF = 0,
        WRONG_PEG = 1,
        RIGHT_PEG = 2,
        CORRECT_PEG = 3,
    }


    private LightState currentState;
    /// <summary>
    /// Written by other code, such as Security_Workspace.checkWinner. It takes effect only on the
    /// next localUpdate, so setting it never changes the sprite at once.
    /// </summary>
    public LightState newState;

    private string baseTexture;
    private string wrongTexture;
    private string rightTexture;
    private string correctTexture;
    
    public override void initFromXmlNode(GCXmlNode node)
    {
        base.initFromXmlNode(node);
        if (!string.IsNullOrEmpty(node.getAttribute("texture")))
        {
            baseTexture = GCTools.getSpriteNameFromTextureName( node.getAttribute( "texture" ) );
        }
        if (!string.IsNullOrEmpty(node.getAttribute("wrong_light_texture")))
        {
            wrongTexture = GCTools.getSpriteNameFromTextureName( node.getAttribute("wrong_light_texture"));
        }
        if (!string.IsNullOrEmpty(node.getAttribute("almost_correct_texture")))
        {
            rightTexture = GCTools.getSpriteNameFromTextureName( node.getAttribute("almost_correct_texture"));
        }
        if (!string.IsNullOrEmpty(node.getAttribute("correct_light_texture")))
        {
            correctTexture = GCTools.getSpriteNameFromTextureName( node.getAttribute("correct_light_texture"));
        }
        // Starts at OFF, which matches newState's default of 0, so no sprite change happens until
        // newState is set to some other value.
        currentState = LightState.OFF;
    }

    public override void localUpdate(float deltaTime)
    {
        base.localUpdate(deltaTime);
        if (newState != currentState)
        {
            currentState = newState;
            // All four cases test baseTexture before calling setSprite, so without a texture
            // attribute the light never changes sprite, whichever state is set.
            switch (currentState)
            {
                case LightState.OFF:
                    {
                        if (!string.IsNullOrEmpty(baseTexture))
                          setSprite(baseTexture);
                        break;
                    }
                case LightState.WRONG_PEG:
                    {
                        if (!string.IsNullOrEmpty(baseTexture))
                            setSprite(wrongTexture);
                        break;
                    }
                case LightState.RIGHT_PEG:
                    {
                        if( !string.IsNullOrEmpty( baseTexture ) )
                            setSprite(rightTexture);
                        break;
                    }
                case LightState.CORRECT_PEG:
                    {
                        if( !string.IsNullOrEmpty( baseTexture ) )
                            setSprite(correctTexture);
                        break;
                    }
            }
        }
    }
}
