/*
 * Drives a sliding-block puzzle seen through its own orthographic camera. Each movable block
 * caches the nearest wall coordinates on its axes by raycasting from just inside its corners.
 * Dragging snaps the requested position to a 5-unit grid, and FixedUpdate clamps that position
 * against the cached walls and applies it. Releasing a block makes every block recast its walls.
 * Blocks share state by writing each other's flags: someoneIsDragging marks the others while one
 * is held. When a special block touches an exit, isWon is set on all blocks and the configured
 * script runs. A restart button sends every block back to its start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SlidingCollisionItems : MonoBehaviour
{
    /// <summary>
    /// BOTH lets a block move on both axes; HORI and VERT lock it to one.
    /// </summary>
    public enum SlideDir { BOTH, HORI, VERT };
    public SlideDir mySlidingDirection;
    public bool isSpecial = false;
    public bool isWall = false;
    public bool isExit = false;
    /// <summary>
    /// Set on every block once the special block reaches an exit. After that, presses, drags,
    /// clamping and resets all return early.
    /// </summary>
    bool isWon = false;
    public bool isRestartButton = false;
    bool isDragging = false;
    /// <summary>
    /// While a drag is in progress, this is true on every block except the one being held.
    /// </summary>
    bool someoneIsDragging = false;
    bool resettingPosition = false;
    public string draggingCursor = "drag";
    public string cursorID = "hand";
    private Camera m_cam;
    Vector3 newPos;
    Vector3 oldPos;    
    Vector3 origPos;
    Quaternion origRot;
    Vector3 offset;
    /// <summary>
    /// Inset of each ray origin from the block's corners, in the same units as localScale.
    /// </summary>
    float pixelRayOffset = 2f;
    float meshRotation;
    /// <summary>
    /// Added to the screen y of the block's top and bottom edges before they are compared with the
    /// top and bottom walls.
    /// </summary>
    float angleOffset = 18f;
    /// <summary>
    /// All four walls start at -10000 until updateWallLocs fills in those on the block's axes.
    /// </summary>
    float leftWallLoc = -10000f;
    float rightWallLoc = -10000f;
    float topWallLoc = -10000f;
    float bottomWallLoc = -10000f;
    /// <summary>
    /// The created camera renders only this layer.
    /// </summary>
    int layerNum = 27;
    public string script;
    Service_Exclusivity exclusive = Service.get<Service_Exclusivity>();

    /// <summary>
    /// Finds the object named Crate Camera, or else creates one: orthographic with size 500, no
    /// clearing, depth 2, rendering only layerNum, placed at (0, -150, -100) and tipped 345 degrees
    /// about x. The camera is cached once found.
    /// </summary>
    public Camera angledCamera
    {
        get
        {
            if (m_cam == null)
            {
                GameObject camObj = GameObject.Find("Crate Camera");
                if (camObj != null)
                    m_cam = camObj.GetComponent<Camera>();
                else
                {
                    m_cam = (new GameObject("Crate Camera")).AddComponent<Camera>();
                    m_cam.gameObject.layer = layerNum;
                    m_cam.clearFlags = CameraClearFlags.Nothing;
                    m_cam.cullingMask = 0;
                    m_cam.depth = 2;
                    m_cam.cullingMask = 1 << layerNum;
                    m_cam.farClipPlane = 1000;
                    m_cam.orthographic = true;
                    m_cam.orthographicSize = 500;
                    m_cam.transform.position = new Vector3(0, -150, -100);
                    m_cam.transform.rotation = Quaternion.Euler(345, 0, 0);
                    m_cam.name = "Crate Camera";
                }
            }
            return m_cam;
        }
    }

    void Awake()
    {
    }

    void Start()
    {
        postInit();
    }

    /// <summary>
    /// Records the start position and rotation used by resetPosition, and sets newPos to the
    /// current position so FixedUpdate sees no pending move.
    /// </summary>
    public void postInit()
    {
        newPos = this.transform.position;
        origPos = transform.position;
        origRot = transform.rotation;
        // Unity raises trigger events only when a rigidbody is involved. A kinematic body without
        // gravity gives the special block OnTriggerEnter without physics moving it.
        if (isSpecial)
        {
            Rigidbody body = gameObject.AddComponent<Rigidbody>();
            body.useGravity = false;
            body.isKinematic = true;
        }

        // Every block recasts its walls whenever any block starts, because a newly started block's
        // collider can be a wall for the others.
        foreach (SlidingCollisionItems item in FindObjectsOfType(typeof(SlidingCollisionItems)))
        {
            item.SendMessage("updateWallLocs");
        }
    }

    /// <summary>
    /// Matches substrings case-insensitively. "horizontal", "left" or "right" give HORI, and
    /// "vertical", "up" or "down" give VERT. Anything else leaves the direction unchanged. The
    /// horizontal words are checked first, so "upright" gives HORI.
    /// </summary>
    internal void setSlideDirection(string theDir)
    {
        if (theDir.ToLower().Contains("hor") || theDir.ToLower().Contains("left") || theDir.ToLower().Contains("right"))
        {
            mySlidingDirection = SlideDir.HORI;
        }
        else if (theDir.ToLower().Contains("ver") || theDir.ToLower().Contains("up") || theDir.ToLower().Contains("down"))
        {
            mySlidingDirection = SlideDir.VERT;
        }
    }

    /// <summary>
    /// Recasts only the walls on the block's own axes, so the others keep their last values. Walls,
    /// exits, restart buttons and won blocks keep no wall positions.
    /// </summary>
    void updateWallLocs()
    {
        if (isWall || isExit || isRestartButton || isWon)
        {
            return;
        }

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

    /// <summary>
    /// Casts two rays left, from just inside the top-left and bottom-left corners, and returns the
    /// x of the nearer hit. A wall touching only part of the edge still stops the block. Example: a
    /// block at x 0 with width 50 and inset 2 starts both rays at x -23.
    /// </summary>
    float getLeftWall()
    {
        Vector3 upperPixel = transform.localPosition - new Vector3(transform.localScale.x / 2 - pixelRayOffset, -(transform.localScale.y / 2 - pixelRayOffset));
        RaycastHit hit;
        hit = new RaycastHit();
        float leftWallLoc1 = -10000f;
        float leftWallLoc2 = -10000f;
        float leftWallDist1 = float.MaxValue;
        float leftWallDist2 = float.MaxValue;
        if (Physics.Raycast(upperPixel, Vector3.left, out hit))
        {
            leftWallLoc1 = hit.point.x;
            leftWallDist1 = hit.distance;
        }
        Vector3 lowerPixel = transform.localPosition - new Vector3(transform.localScale.x / 2 - pixelRayOffset, transform.localScale.y / 2 - pixelRayOffset);        
        hit = new RaycastHit();
        if (Physics.Raycast(lowerPixel, Vector3.left, out hit))
        {
            leftWallLoc2 = hit.point.x;
            leftWallDist2 = hit.distance;
        }
        // A missed ray is never the closer; when both miss, the far sentinel location is returned.
        if (leftWallDist1 > leftWallDist2)
        {
            return leftWallLoc2;
        }
        else if (leftWallDist1 <= leftWallDist2)
        {
            return leftWallLoc1;
        }        
        return -10000f;
    }
    /// <summary>
    /// Mirror of getLeftWall, with rays going right from just inside the right corners. A missed
    /// ray keeps 10000, so when both miss the wall is at 10000.
    /// </summary>
    float getRightWall()
    {
        Vector3 upperPixel = transform.localPosition + new Vector3(transform.localScale.x / 2 - pixelRayOffset, transform.localScale.y / 2 - pixelRayOffset);
        RaycastHit hit;
        hit = new RaycastHit();
        float rightWallLoc1 = 10000f;
        float rightWallLoc2 = 10000f;
        float rightWallDist1 = float.MaxValue;
        float rightWallDist2 = float.MaxValue;
        if (Physics.Raycast(upperPixel, Vector3.right, out hit))
        {
            rightWallLoc1 = hit.point.x;
            rightWallDist1 = hit.distance;
        }
        Vector3 lowerPixel = transform.localPosition + new Vector3(transform.localScale.x / 2 - pixelRayOffset, -(transform.localScale.y / 2 - pixelRayOffset));
        hit = new RaycastHit();
        if (Physics.Raycast(lowerPixel, Vector3.right, out hit))
        {
            rightWallLoc2 = hit.point.x;
            rightWallDist2 = hit.distance;
        }
        if (rightWallDist1 > rightWallDist2)
        {
            return rightWallLoc2;
        }

        else if (rightWallDist1 <= rightWallDist2)
        {
            return rightWallLoc1;
        }

        return -10000f;        
    }
    /// <summary>
    /// Casts rays up from just inside the two top corners and returns the nearer hit's y, or 10000
    /// when both miss.
    /// </summary>
    float getTopWall()
    {
        Vector3 leftPixel = transform.localPosition + new Vector3(-(transform.localScale.x / 2 - pixelRayOffset), transform.localScale.y / 2 - pixelRayOffset);
        RaycastHit hit;
        hit = new RaycastHit();
        float topWallLoc1 = 10000f;
        float topWallLoc2 = 10000f;
        float topWallDist1 = float.MaxValue;
        float topWallDist2 = float.MaxValue;
        if (Physics.Raycast(leftPixel, Vector3.up, out hit))
        {
            topWallLoc1 = hit.point.y;
            topWallDist1 = hit.distance;
        }
        Vector3 rightPixel = transform.localPosition + new Vector3(transform.localScale.x / 2 - pixelRayOffset, transform.localScale.y / 2 - pixelRayOffset);
        hit = new RaycastHit();
        if (Physics.Raycast(rightPixel, Vector3.up, out hit))
        {
            topWallLoc2 = hit.point.y;
            topWallDist2 = hit.distance;
        }
        if (topWallDist1 > topWallDist2)
        {
            return topWallLoc2;
        }

        else if (topWallDist1 <= topWallDist2)
        {
            return topWallLoc1;
        }

        return -10000f;        
    }
    /// <summary>
    /// Casts rays down from just inside the two bottom corners and returns the nearer hit's y, or
    /// -10000 when both miss.
    /// </summary>
    float getBottomWall()
    {
        Vector3 leftPixel = transform.localPosition + new Vector3(-(transform.localScale.x / 2 - pixelRayOffset), -(transform.localScale.y / 2 - pixelRayOffset));
        RaycastHit hit;
        hit = new RaycastHit();
        float bottomWallLoc1 = -10000f;
        float bottomWallLoc2 = -10000f;
        float bottomWallDist1 = float.MaxValue;
        float bottomWallDist2 = float.MaxValue;
        if (Physics.Raycast(leftPixel, Vector3.down, out hit))
        {
            bottomWallLoc1 = hit.point.y;
            bottomWallDist1 = hit.distance;
        }
        Vector3 rightPixel = transform.localPosition + new Vector3(transform.localScale.x / 2 - pixelRayOffset, -(transform.localScale.y / 2 - pixelRayOffset));
        hit = new RaycastHit();
        if (Physics.Raycast(rightPixel, Vector3.down, out hit))
        {
            bottomWallLoc2 = hit.point.y;
            bottomWallDist2 = hit.distance;
        }

        if (bottomWallDist1 > bottomWallDist2)
        {
            return bottomWallLoc2;
        }

        else if (bottomWallDist1 <= bottomWallDist2)
        {
            return bottomWallLoc1;
        }

        return -10000f;        
    }

    /// <summary>
    /// When the requested position differs from the current one, clamps the block's edges against
    /// the cached walls, moves the block there and restores its original rotation.
    /// </summary>
    void FixedUpdate()
    {
        if (isWall || isExit || isRestartButton || isWon)
        {
            return;
        }

        if (transform.position != newPos)
        {
            if (angledCamera != null)
            {
                // Left, right, top and bottom edge points of the block at its requested position.
                var worldWidthLoc = newPos - new Vector3(transform.localScale.x / 2, 0f);
                var worldWithLoc1 = newPos + new Vector3(transform.localScale.x / 2, 0f);
                var worldHeightLoc = newPos + new Vector3(0f, transform.localScale.y / 2);
                var worldHeightLoc2 = newPos - new Vector3(0f, transform.localScale.y / 2);
                // Blocks that move both ways take both clamps.
                if (mySlidingDirection != SlideDir.VERT)
                {
                    // The test is in screen x through the angled camera. Example: width 50, left
                    // wall -100, requested x -90. The left edge at -115 is past the wall, so x
                    // becomes -100 + 25 = -75, flush with the wall.
                    if (angledCamera.WorldToScreenPoint(worldWidthLoc).x <= angledCamera.WorldToScreenPoint(new Vector3(leftWallLoc, 0f, 0f)).x)
                    {
                        newPos.x = leftWallLoc + (transform.localScale.x / 2);
                    }
                    else if (angledCamera.WorldToScreenPoint(worldWithLoc1).x >= angledCamera.WorldToScreenPoint(new Vector3(rightWallLoc, 0f, 0f)).x)
                    {
                        newPos.x = rightWallLoc - (transform.localScale.x / 2);
                    }
                }
                if (mySlidingDirection != SlideDir.HORI)
                {
                    // Both sides are subtracted from Screen.height, so the test holds when the top
                    // edge's screen y plus angleOffset reaches the top wall's screen y. The block
                    // is then placed just under the wall.
                    if (Screen.height - (angledCamera.WorldToScreenPoint(worldHeightLoc).y + angleOffset) <= Screen.height - angledCamera.WorldToScreenPoint(new Vector3(0f, topWallLoc, 0f)).y)
                    {
                        newPos.y = topWallLoc - (transform.localScale.y / 2);
                    }
                    else if (Screen.height - (angledCamera.WorldToScreenPoint(worldHeightLoc2).y + angleOffset) >= Screen.height - angledCamera.WorldToScreenPoint(new Vector3(0f, bottomWallLoc, 0f)).y)
                    {
                        newPos.y = bottomWallLoc + (transform.localScale.y / 2);
                    }
                }

                transform.position = newPos;
                transform.rotation = origRot;
            }
        }
    }

    /// <summary>
    /// Handles press and release. A press on a restart button resets every block. A press on a
    /// movable block marks the other blocks as dragged-by-someone, sets the drag cursor and stores
    /// the pointer's offset from newPos in camera world space. On release by the held block, every
    /// block recasts its walls, the drag flags clear and the cursor returns to idle.
    /// </summary>
    void OnPress(bool isDown)
    {
        if (isDown)
        {
            if (isWall || isExit || isWon)
            {
                return;
            }
            if (isRestartButton)
            {
                foreach (SlidingCollisionItems item in FindObjectsOfType(typeof(SlidingCollisionItems)))
                {
                    item.SendMessage("resetPosition");
                }
                return;
            }
            Gui_Cursor.set(draggingCursor);
            foreach (SlidingCollisionItems item in FindObjectsOfType(typeof(SlidingCollisionItems)))
            {
                item.someoneIsDragging = true;
            }
            // The loop above also marked this block, so the flag is cleared here. The other blocks
            // keep it until release.
            this.someoneIsDragging = false;
            isDragging = true;
            offset = angledCamera.ScreenToWorldPoint(Input.mousePosition) - newPos;
        }
        else
        {
            // A release reported to any block other than the held one stops here, because that
            // block's someoneIsDragging is still set.
            if (isWall || isExit || isWon || someoneIsDragging)
            {
                return;
            }
            // Walls are recast on release, not during a drag, so a drag is clamped against
            // positions from before it began.
            foreach (SlidingCollisionItems item in FindObjectsOfType(typeof(SlidingCollisionItems)))
            {
                item.SendMessage("updateWallLocs");
            }
            Gui_Cursor.set("idle");
            foreach (SlidingCollisionItems item in FindObjectsOfType(typeof(SlidingCollisionItems)))
            {
                item.someoneIsDragging = false;
            }
            isDragging = false;
        }
    }

    /// <summary>
    /// Converts the pointer to world space, subtracts the grab offset and snaps the free axes to
    /// multiples of 5. Locked axes and z keep their current transform values. The result only goes
    /// into newPos; FixedUpdate clamps it and applies it.
    /// </summary>
    void OnDrag(Vector2 delta)
    {
        if (isWall || isExit || isRestartButton || isWon)
        {
            return;
        }

        // oldPos keeps the last pointer position handled, so drag events at an unchanged pointer
        // position do nothing.
        if (oldPos != Input.mousePosition)
        {
            oldPos = Input.mousePosition;
            var pos = angledCamera.ScreenToWorldPoint(oldPos) - offset;
            switch (mySlidingDirection)
            {
                case SlideDir.HORI:
                    // Example: x 12.4 gives 2.48, which rounds to 2, so 10. x 12.5 gives 2.5,
                    // which Math.Round's default to-even rounding also takes to 2, so 10.
                    pos.x = 5 * (int)Math.Round(pos.x / 5.0);
                    pos.y = this.transform.position.y;
                    pos.z = this.transform.position.z;
                    break;
                case SlideDir.VERT:
                    pos.x = this.transform.position.x;
                    pos.y = 5 * (int)Math.Round(pos.y / 5.0);
                    pos.z = this.transform.position.z;
                    break;
                case SlideDir.BOTH:
                    pos.x = 5 * (int)Math.Round(pos.x / 5.0);
                    pos.y = 5 * (int)Math.Round(pos.y / 5.0);
                    pos.z = this.transform.position.z;
                    break;
            }
            newPos = pos;
        }
    }

    void OnMouseOver()
    {
        if (isWall || isExit || isWon || isDragging || someoneIsDragging)
        {
            return;
        }
    }

    /// <summary>
    /// Returns the cursor to idle when the pointer leaves, unless a drag is in progress or the
    /// block is a wall, an exit or won.
    /// </summary>
    void OnMouseExit()
    {
        if (isWall || isExit || isWon || isDragging || someoneIsDragging)
        {
            return;
        }
        Gui_Cursor.set("idle");
    }

    /// <summary>
    /// Called on every block by a restart press. Setting newPos along with the transform leaves
    /// FixedUpdate no pending move.
    /// </summary>
    public void resetPosition()
    {
        if (isWall || isExit || isRestartButton || isWon)
        {
            return;
        }
        transform.position = origPos;
        newPos = transform.position;        
        transform.rotation = origRot;     
    }

    /// <summary>
    /// Only a special block can win, and only by entering a trigger on a block flagged isExit.
    /// Setting isWon on every block stops all their input and movement. The win script then runs
    /// through puzzleComplete.
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
        if (!isSpecial || isWon)
        {
            return;
        }
        SlidingCollisionItems item = col.GetComponent<SlidingCollisionItems>();
        if (item == null)
        {
            return;
        }
        if (!item.isExit)
        {
            return;
        }
        isWon = true;
        Gui_Cursor.set("idle");
        foreach (SlidingCollisionItems rbItem in FindObjectsOfType(typeof(SlidingCollisionItems)))
        {
            rbItem.someoneIsDragging = false;
            rbItem.isWon = true;
        }
        isDragging = false;
        StartCoroutine(puzzleComplete());        
    }

    public IEnumerator puzzleComplete()
    {
        // Yields once, so the script runs on the next frame, after this trigger callback has
        // returned.
        yield return null;
        if (script != String.Empty)
        {
            Service_Scripting scripts = Service.get<Service_Scripting>();
            scripts.runScript(script);
        }
    }
}
