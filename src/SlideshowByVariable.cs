/*
 * Shows one sprite per value of a watched integer variable. initFromXmlNode maps each slide's
 * value to a sprite name and subscribes to variable changes. postInit shows the slide for the
 * current value, and later changes to that variable switch slides. OnDestroy removes the handler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SlideshowByVariable : GhostGameWidget
{
    string varToWatch;
    Dictionary<int, string> TextureList = new Dictionary<int, string>();
    Service_Variables variables = Service.get<Service_Variables>();
    bool resize;

    public SlideshowByVariable() : base()
    {

    }

    public override void initFromXmlNode(GCXmlNode node)
    {
        base.initFromXmlNode(node);

        varToWatch = node.getAttribute("var");
        IEnumerable<GCXmlNode> TextureNodes = node.getChildren("slide");
        foreach (GCXmlNode TextureNode in TextureNodes)
        {
            // Two slides with the same value make Dictionary.Add throw an ArgumentException.
            TextureList.Add(GCTools.stringToInt(TextureNode.getAttribute("value")), GCTools.getSpriteNameFromTextureName(TextureNode.getAttribute("texture")));            
        }

        resize = GCTools.stringToBool(node.getAttribute("resize", "false"));

        variables.varChanged += new Service_Variables.VarUpdateDelegate(variables_varChanged);
    }

    public override void postInit()
    {
        base.postInit();
        goToSlide(variables.get(varToWatch));
    }

    void goToSlide(int slide)
    {
        // A value with no slide leaves the current sprite unchanged.
        if(TextureList.ContainsKey(slide))
        {
            setSprite(TextureList[slide]);
            if (resize)
            {
                UISprite sprite = graphic as UISprite;
                // Resizing applies only when the graphic is a UISprite. The sprite is then scaled
                // to the widget's size.
                if (sprite != null)
                    GCTools.ScaleSprite(sprite, new Vector3(size.x, size.y, 1), true);
            }
        }
    }

    void OnDestroy()
    {
        // Removing a newly built delegate works because delegates for the same method and target
        // compare equal.
        variables.varChanged -= new Service_Variables.VarUpdateDelegate(variables_varChanged);
    }

    void variables_varChanged(string varname, int value)
    {
        if (varname == varToWatch)
            goToSlide(value);
    }    
}
