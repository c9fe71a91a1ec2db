/*
 * Lets the player drag a crate in a sliding-block puzzle along one or both axes while keeping it
 * between the nearest obstacles. Obstacles are found by pairs of raycasts from each side and
 * stored as wall coordinates. These are measured at Start and again for every crate whenever any
 * crate is released, never during a drag. OnMouseDrag turns the mouse position into a target
 * position through the orthographic Crate Camera. FixedUpdate clamps that target against the
 * stored walls in that camera's screen space before moving the crate. Walls and exits skip all of
 * this, and a special crate stops moving once it enters a trigger.
 */
using UnityEngine;

public class BoxSlide : MonoBehaviour
{
    /// <summary>
    /// Chooses the axes the crate may move along and which walls updateWallLocs measures.
    /// </summary>
    public SlideDir mySlidingDirection;

    public enum SlideDir
    {
        BOTH,
        HORI,
        VERT
    }

    public bool isSpecial;  //will cause the puzzle to rearrange
    public bool isWall;     //will be static, block other crates
    public bool isExit;     //will be static and will allow victory

    public bool isWon = false;

    private Camera angledCamera;

    private Vector3 newPos;
    private Vector3 oldPos;

    /// <summary>
    /// Inset, in world units, of each ray origin from the crate's corners, so the two rays on a
    /// side run just inside its edges.
    /// </summary>
    private float pixelRayOffset = 5f;
    /// <summary>
    /// Screen-pixel shift added to the crate's edge in the vertical clamp only.
    /// </summary>
    private float angleOffset = 18f;

    //track the walls the crate will check
    private float leftWallLoc = -10000f;
    /// <summary>
    /// -10000 marks a side with nothing measured yet. Only the sides of the active axes are ever
    /// overwritten, and only those are read in FixedUpdate.
    /// </summary>
    private float rightWallLoc = -10000f;
    private float topWallLoc = -10000f;
    private float bottomWallLoc = -10000f;

    //static numbers used for referring to a unique layer
    private int layerNum = 27;

    // Use this for initialization
    void Start()
    {
        if (isWall || isExit)
            return;

        // One shared camera serves every crate; the first crate to start without one builds it.
        if (GameObject.Find("Crate Camera") != null)
            angledCamera = GameObject.Find("Crate Camera").GetComponent<Camera>();
        else
        {
            angledCamera = (new GameObject("New Camera")).AddComponent<Camera>();
            angledCamera.gameObject.layer = layerNum;
            // It clears nothing and renders only layer 27. The crates use it for
            // WorldToScreenPoint and ScreenToWorldPoint.
            angledCamera.clearFlags = CameraClearFlags.Nothing;
            angledCamera.cullingMask = 0;
            angledCamera.cullingMask = 1 << layerNum;
            angledCamera.farClipPlane = 1000f;
            angledCamera.orthographic = true;
            angledCamera.orthographicSize = 500f;
            angledCamera.transform.position = new Vector3(0f, -150f, -100f);
            // The 345-degree tilt about x makes screen y depend on world z as well as y.
            angledCamera.transform.rotation = Quaternion.Euler(345f, 0f, 0f);
            angledCamera.name = "Crate Camera";
        }

        // Starting newPos at the current position keeps FixedUpdate from moving the crate before
        // the first drag.
        newPos = transform.position;
        updateWallLocs();
    }

    //check and update the walls of each crate
    void updateWallLocs()
    {
        // Also reached on walls and exits through the SendMessage in OnMouseUp, where it returns
        // at once. A won crate keeps its last walls.
        if (isWall || isExit || isWon)
            return;

        switch (mySlidingDirection)
        {
            case SlideDir.HORI:
                leftWallLoc = getLeftWall();
                rightWallLoc = getRightWall();
                break;

            case SlideDir.VERT:
                topWallLoc = getTopWall();
                bottomWallLoc = getBottomWall();
                break;

            case SlideDir.BOTH:
                leftWallLoc = getLeftWall();
                rightWallLoc = getRightWall();
                topWallLoc = getTopWall();
                bottomWallLoc = getBottomWall();
                break;
        }
    }

    float getLeftWall()
    {
        // Two rays start 5 units in from the corners of the left side. Example: at localPosition
        // (0,0) with scale 100, they start at (-45, 45) and (-45, -45) and run toward negative x.
        Vector3 pos = transform.localPosition - new Vector3(transform.localScale.x / 2 - pixelRayOffset, -(transform.localScale.y / 2 - pixelRayOffset));
        RaycastHit hit = new RaycastHit();
        float topPoint = -10000f;
        float bottomPoint = -10000f;
        float topDist = float.MaxValue;
        float botDist = float.MaxValue;

        if (Physics.Raycast(pos, Vector3.left, out hit))
        {
            topPoint = hit.point.x;
            topDist = hit.distance;
        }

        pos = transform.localPosition - new Vector3(transform.localScale.x / 2 - pixelRayOffset, transform.localScale.y / 2 - pixelRayOffset);
        hit = new RaycastHit();
        if (Physics.Raycast(pos, Vector3.left, out hit))
        {
            bottomPoint = hit.point.x;
            botDist = hit.distance;
        }

        // The nearer hit is the real limit; a missed ray is never nearer. When both miss, the
        // far point is returned as if the side were open.
        if (topDist > botDist)
            return bottomPoint;
        else if (topDist <= botDist)
            return topPoint;

        return -10000f;
    }

    float getRightWall()
    {
        // Mirror of getLeftWall at the right side's corners. With no hit it returns 10000, so a
        // missing wall lies far to the right.
        Vector3 pos = transform.localPosition + new Vector3(transform.localScale.x / 2 - pixelRayOffset, transform.localScale.y / 2 - pixelRayOffset);
        RaycastHit hit = new RaycastHit();
        float topPoint = 10000f;
        float bottomPoint = 10000f;
        float topDist = float.MaxValue;
        float botDist = float.MaxValue;

        if (Physics.Raycast(pos, Vector3.right, out hit))
        {
            topPoint = hit.point.x;
            topDist = hit.distance;
        }

        pos = transform.localPosition + new Vector3(transform.localScale.x / 2 - pixelRayOffset, -(transform.localScale.y / 2 - pixelRayOffset));
        hit = new RaycastHit();
        if (Physics.Raycast(pos, Vector3.right, out hit))
        {
            bottomPoint = hit.point.x;
            botDist = hit.distance;
        }

        // Same rule as getLeftWall: the nearer of the two rays wins.
        if (topDist > botDist)
            return bottomPoint;
        else if (topDist <= botDist)
            return topPoint;

        return -10000f;
    }

    float getTopWall()
    {
        // Rays go up from the top corners and give a y coordinate. With no hit the result is
        // 10000.
        Vector3 pos = transform.localPosition + new Vector3(-(transform.localScale.x / 2 - pixelRayOffset), transform.localScale.y / 2 - pixelRayOffset);
        RaycastHit hit = new RaycastHit();
        float leftPoint = 10000f;
        float rightPoint = 10000f;
        float leftDist = float.MaxValue;
        float rightDist = float.MaxValue;

        if (Physics.Raycast(pos, Vector3.up, out hit))
        {
            leftPoint = hit.point.y;
            leftDist = hit.distance;
        }

        pos = transform.localPosition + new Vector3(transform.localScale.x / 2 - pixelRayOffset, transform.localScale.y / 2 - pixelRayOffset);
        hit = new RaycastHit();
        if (Physics.Raycast(pos, Vector3.up, out hit))
        {
            rightPoint = hit.point.y;
            rightDist = hit.distance;
        }

        // Same rule as getLeftWall: the nearer of the two rays wins.
        if (leftDist > rightDist)
            return rightPoint;
        else if (leftDist <= rightDist)
            return leftPoint;

        return -10000f;
    }

    float getBottomWall()
    {
        // Rays go down from the bottom corners. With no hit the result is -10000.
        Vector3 pos = transform.localPosition + new Vector3(-(transform.localScale.x / 2 - pixelRayOffset), -(transform.localScale.y / 2 - pixelRayOffset));
        RaycastHit hit = new RaycastHit();
        float leftPoint = -10000f;
        float rightPoint = -10000f;
        float leftDist = float.MaxValue;
        float rightDist = float.MaxValue;

        if (Physics.Raycast(pos, Vector3.down, out hit))
        {
            leftPoint = hit.point.y;
            leftDist = hit.distance;
        }

        pos = transform.localPosition + new Vector3(transform.localScale.x / 2 - pixelRayOffset, -(transform.localScale.y / 2 - pixelRayOffset));
        hit = new RaycastHit();
        if (Physics.Raycast(pos, Vector3.down, out hit))
        {
            rightPoint = hit.point.y;
            rightDist = hit.distance;
        }

        // Same rule as getLeftWall: the nearer of the two rays wins.
        if (leftDist > rightDist)
            return rightPoint;
        else if (leftDist <= rightDist)
            return leftPoint;

        return -10000f;
    }

    // Called every physics step
    void FixedUpdate()
    {
        if (isWall || isExit || isWon)
            return;

        //if the camera is missing, refind it
        if (angledCamera == null && GameObject.Find("Crate Camera") != null)
            angledCamera = GameObject.Find("Crate Camera").GetComponent<Camera>();

        //calculate the screen edges and check distances to the walls
        if (transform.position != newPos && angledCamera != null)
        {
            // The box's edges are taken at its target position, not its current one. The body runs
            // only while a drag has left newPos away from the crate.
            Vector3 leftEdge = newPos - new Vector3(transform.localScale.x / 2f, 0f);
            Vector3 rightEdge = newPos + new Vector3(transform.localScale.x / 2f, 0f);
            Vector3 topEdge = newPos + new Vector3(0f, transform.localScale.y / 2f);
            Vector3 bottomEdge = newPos - new Vector3(0f, transform.localScale.y / 2f);

            // BOTH takes both clamps.
            if (mySlidingDirection != SlideDir.VERT)
            {
                // Left and right are tested in screen x through the Crate Camera. If the target's
                // left edge reaches the left wall, newPos.x is set so that edge sits on it: a wall
                // at -200 and a width of 100 give x = -150. Only one side is clamped per step,
                // left first.
                if (angledCamera.WorldToScreenPoint(leftEdge).x <= angledCamera.WorldToScreenPoint(new Vector3(leftWallLoc, 0, 0)).x)
                    newPos.x = leftWallLoc + transform.localScale.x / 2;
                else if (angledCamera.WorldToScreenPoint(rightEdge).x >= angledCamera.WorldToScreenPoint(new Vector3(rightWallLoc, 0, 0)).x)
                    newPos.x = rightWallLoc - transform.localScale.x / 2;
            }

            if (mySlidingDirection != SlideDir.HORI)
            {
                // The Screen.height terms cancel, so the top test is edgeY + 18 >= wallY in screen
                // pixels. The top edge therefore clamps 18 pixels early, and the bottom test
                // clamps only once the edge is 18 pixels past the bottom wall.
                if ((Screen.height - (angledCamera.WorldToScreenPoint(topEdge).y + angleOffset)) <= Screen.height - angledCamera.WorldToScreenPoint(new Vector3(0, topWallLoc, 0)).y)
                    newPos.y = topWallLoc - transform.localScale.y / 2;
                else if ((Screen.height - (angledCamera.WorldToScreenPoint(bottomEdge).y + angleOffset)) >= Screen.height - angledCamera.WorldToScreenPoint(new Vector3(0, bottomWallLoc, 0)).y)
                    newPos.y = bottomWallLoc + transform.localScale.y / 2;
            }

            // The transform is set directly each physics step; no Rigidbody moves it.
            transform.position = newPos;
        }
    }

    void OnMouseDrag()
    {
        if (isWall || isExit || isWon)
            return;

        //calculate the screen space mouse movement and set the box position in world space
        if (oldPos != Input.mousePosition)
        {
            // Caching the screen position skips reprojection while the mouse is still.
            oldPos = Input.mousePosition;
            Vector3 worldPoint = angledCamera.ScreenToWorldPoint(oldPos);

            // Locked axes are copied from the current position and z is always kept, so a HORI
            // crate's target differs only in x.
            switch (mySlidingDirection)
            {
                case SlideDir.HORI:
                    worldPoint.y = transform.position.y;
                    worldPoint.z = transform.position.z;
                    break;

                case SlideDir.VERT:
                    worldPoint.x = transform.position.x;
                    worldPoint.z = transform.position.z;
                    break;

                case SlideDir.BOTH:
                    worldPoint.z = transform.position.z;
                    break;
            }

            // Only the target is stored here; FixedUpdate clamps it and moves the crate.
            newPos = worldPoint;
        }
    }

    void OnMouseUp()
    {
        if (isWall || isExit || isWon)
            return;

        //after moving the crate, force all other crates to update their walls
        foreach (BoxSlide bs in FindObjectsOfType(typeof(BoxSlide)))
            bs.SendMessage("updateWallLocs");
    }

    void OnTriggerEnter(Collider col)
    {
        // Any trigger the special crate enters sets isWon. After that FixedUpdate, dragging,
        // release and wall updates all return early, so the crate stays put.
        if (!isSpecial)
            return;

        isWon = true;
    }
}
