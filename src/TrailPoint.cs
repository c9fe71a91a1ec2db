/*
 * A clickable point in the trail puzzle. initFromXmlNode keeps its link child nodes, and postInit
 * resolves them among siblings into allowed links and required winningLinks and finds the first
 * sibling Trail. A click starts a path here, extends it from the trail's current point when this
 * point lists that point as a link, or else restarts it here. connectedLinks holds the drawn
 * segments that isCorrect compares with the required set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TrailPoint : GhostGameWidget
{
    Trail trail;
    public bool visited = false;
    public List<TrailPoint> links = new List<TrailPoint>();
    public List<TrailPoint> winningLinks = new List<TrailPoint>();
    public List<TrailPoint> connectedLinks = new List<TrailPoint>();
    private List<GCXmlNode> linkNodes = new List<GCXmlNode>();
    public bool open = true;

    public TrailPoint()
        : base()
    {
    }

    public override void initFromXmlNode(GCXmlNode node)
    {
        isClickable = true;
        foreach (GCXmlNode childNode in node.getChildren())
        {
            if (childNode.name == "link")
            {
                linkNodes.Add(childNode);
            }
        }
        // Link nodes are only collected here; resolving their ids waits for postInit.
        base.initFromXmlNode(node);
    }

    public override void postInit()
    {
        base.postInit();
        TrailPoint tempPoint;
        foreach (GCXmlNode link in linkNodes)
        {
            // Ids with no TrailPoint sibling are skipped. isRequired defaults to false, so only
            // links marked true count towards winning.
            tempPoint = parent.getChild(link.getAttribute("id")) as TrailPoint;
            if (tempPoint != null)
            {
                links.Add(tempPoint);
                if (GCTools.stringToBool(link.getAttribute("isRequired", "false")))
                {
                    winningLinks.Add(tempPoint);
                }
                tempPoint = null;
            }
        }
        foreach (Widget widget in parent.getChildren())
        {
            if (widget is Trail)
            {
                trail = (Trail)widget;
                break;
            }
        }
    }

    /// <summary>
    /// Compares counts first, then membership. Example: with required {A, B}, connected {B, A} is
    /// correct. Connected {A, C} matches the count but C is not required, and connected {A} fails
    /// on count.
    /// </summary>
    public bool isCorrect()
    {
        if (connectedLinks.Count == winningLinks.Count)
        {
            foreach (TrailPoint link in connectedLinks)
            {
                if (!winningLinks.Contains(link))
                {
                    return false;
                }
            }
        }
        else
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Closes the point once every allowed link is drawn. Only Trail.resetLine sets open back to
    /// true.
    /// </summary>
    public bool checkIsOpen()
    {
        if (!open)
        {
            return false;
        }
        if (connectedLinks.Count == links.Count)
        {
            open = false;
            return false;
        }
        return true;
    }

    /// <summary>
    /// The first click starts the path here. Later clicks add the segment when this point lists the
    /// trail's current point as a link. Any other click, including one on the current point itself
    /// unless it lists itself, restarts the path here.
    /// </summary>
    public override bool mouseDown(Point2D mouseLoc)
    {
        if (!trail.dragging)
        {
            trail.StartLine(this);
        }
        else
        {
            if (links.Contains(trail.currentLine))
            {
                // Repeating an existing segment restarts the path at this point.
                if (connectedLinks.Contains(trail.currentLine))
                {
                    trail.resetLine();
                    trail.StartLine(this);
                }
                else
                {
                    trail.SetLineTarget(this);
                }
            }
            else
            {
                trail.resetLine();
                trail.StartLine(this);
            }
        }
        return base.mouseDown(mouseLoc);
    }
}
