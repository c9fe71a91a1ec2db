/*
 * Moves a marker along a path drawn between TrailPoint siblings. StartLine puts the marker at a
 * starting point and instantiates the configured trail prefab as a child. SetLineTarget records a
 * segment on both of its points. localUpdate then moves the marker from the current point towards
 * the target, stepping positionOnLine towards 1. On arrival the target becomes current, and the
 * winning script runs if every point has exactly its required links. resetLine clears all points
 * and destroys the prefab.
 */
using System;
using UnityEngine;

public class Trail : GhostGameWidget
{
    GameObject trailPrefab;
    string prefabName = string.Empty;
    public bool inMotion = false;
    public bool dragging = false;
    string script = string.Empty;
    float positionOnLine;
    float maxSpeed = 2f;
    TrailPoint targetLine;
    public TrailPoint currentLine;

    public Trail()
        : base()
    {
    }


    public override void initFromXmlNode(GCXmlNode node)
    {
        base.initFromXmlNode(node);
        prefabName = node.getAttribute("prefab");
        script = node.getAttribute("winning_script");
    }

    public override void postInit()
    {
        base.postInit();
    }

    public override void localUpdate(float deltaTime)
    {
        if (trailPrefab != null)
        {
            // The prefab is shown or hidden with the widget every frame, even when nothing is
            // moving.
            trailPrefab.SetActive(ActiveEnabled && visible);
        }
        if (targetLine != null && trailPrefab != null && this.ActiveEnabled && visible)
        {
            // While approachValue reports that positionOnLine has not reached 1, the marker's
            // location is interpolated between the two points. Example: current at (0,0), target
            // at (100,0) and position 0.25 give (25,0).
            if (!GCTools.approachValue(ref positionOnLine, 1f, deltaTime * maxSpeed))
            {
                inMotion = true;
                location = (targetLine.location - currentLine.location) * positionOnLine + currentLine.location;
            }
            else
            {
                // On arrival the marker snaps to the target, which becomes the current point. The
                // win check runs only here, once per finished segment.
                location = targetLine.location;
                inMotion = false;
                currentLine = targetLine;
                targetLine = null;
                positionOnLine = 0f;
                if (checkWin() && !string.IsNullOrEmpty(script))
                {
                    Service_Scripting scripter = Service.get<Service_Scripting>();
                    scripter.runScript(script);
                }
            }
        }
        base.localUpdate(deltaTime);
    }

    /// <summary>
    /// Needs currentLine already set by StartLine. Marks the target visited and adds the segment to
    /// both points' connectedLinks, which isCorrect later compares. Calling again before arrival
    /// replaces the target but keeps the links already added.
    /// </summary>
    public void SetLineTarget(TrailPoint target)
    {
        targetLine = target;
        targetLine.visited = true;
        currentLine.connectedLinks.Add(targetLine);
        targetLine.connectedLinks.Add(currentLine);
    }

    /// <summary>
    /// Clears visited, open and connectedLinks on every TrailPoint sibling and drops both points.
    /// dragging stays true, so the next click on a point goes through TrailPoint's restart branch.
    /// </summary>
    public void resetLine()
    {
        foreach (Widget widget in parent.getChildren())
        {
            if (widget is TrailPoint)
            {
                ((TrailPoint)widget).visited = false;
                ((TrailPoint)widget).open = true;
                ((TrailPoint)widget).connectedLinks.Clear();
            }
        }
        positionOnLine = 0f;
        currentLine = null;
        targetLine = null;
        GameObject.Destroy(trailPrefab);
    }

    public void StartLine(TrailPoint startingPoint)
    {
        currentLine = startingPoint;
        UnityEngine.Object trailPointPrefab = myBundleManager.loadPrefabFromAssetBundle(prefabName);
        if (trailPointPrefab != null)
        {
            trailPrefab = (GameObject)GameObject.Instantiate(trailPointPrefab);
            trailPrefab.transform.position = transform.position;
            trailPrefab.transform.parent = transform;
        }
        else
        {
            Debug.LogWarning("(Trail) WARNING: The Prefab You wish to instantiate  \"" + prefabName + "\" doesn't exist!  Please check your spelling and Prefab name.");
        }
        dragging = true;
        location = currentLine.location;
    }

    /// <summary>
    /// True only when every TrailPoint sibling has exactly its required links. A parent with no
    /// TrailPoints counts as won.
    /// </summary>
    public bool checkWin()
    {
        foreach (Widget widget in parent.getChildren())
        {
            if (widget is TrailPoint)
            {
                if (!((TrailPoint)widget).isCorrect())
                {
                    return false;
                }
            }
        }
        return true;
    }
}
