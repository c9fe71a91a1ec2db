/*
 * Decrements the variable named by "var" through the variables service, fetched when the action is
 * constructed; activate does not call base.activate.
 */
using UnityEngine;

public class Action_DecrementVariable : GCAction
{
	private string varName;
    private Service_Variables variables = Service.get<Service_Variables>();

    public Action_DecrementVariable()
    {
    }

    public override void initialize(Scene scene, GCXmlNode node)
    {
        base.initialize(scene, node);
        this.varName = node.getAttribute("var");
    }

    public override void activate()
    {
        this.variables.decrement(varName);
    }
}
