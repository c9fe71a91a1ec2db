/*
 * Each LateUpdate centers and sizes this widget over the screen rectangle spanned by two
 * transforms, plus padding. Both corners are mapped from world to screen by the source camera,
 * then from screen to world by the camera found among this object's parents, then into the
 * parent's local space.
 */
using UnityEngine;

public class UIFrame : MonoBehaviour
{
    public Camera sourceCamera;
    public Transform TopLeft;
    public Transform BottomRight;
    public Vector4 Padding;

    UIWidget mWidget;
    Camera mCam;

    void Start()
    {
        mCam = NGUITools.FindInParents<Camera>(gameObject);
        mWidget = GetComponent<UIWidget>();

        if (sourceCamera == null)
        {
            sourceCamera = Camera.main;
        }
    }

    void LateUpdate()
    {
        if (TopLeft != null && BottomRight != null)
        {
            Vector3 tl = sourceCamera.WorldToScreenPoint(TopLeft.position);
            tl = mCam.ScreenToWorldPoint(tl);
            tl = transform.parent.InverseTransformPoint(tl);
            // Padding x and w widen the frame left and right, and y and z extend it top and
            // bottom. Example: corners at x -100 and 100 with padding 10 on each side give a width
            // of 220.
            tl.x -= Padding.x;
            tl.y += Padding.y;

            Vector3 br = sourceCamera.WorldToScreenPoint(BottomRight.position);
            br = mCam.ScreenToWorldPoint(br);
            br = transform.parent.InverseTransformPoint(br);
            br.x += Padding.w;
            br.y -= Padding.z;

            if (mWidget.pivot != UIWidget.Pivot.Center)
            {
                mWidget.pivot = UIWidget.Pivot.Center;
            }

            Vector3 newPos = mWidget.transform.localPosition;
            newPos.x = ((br.x - tl.x) / 2) + tl.x;
            newPos.y = ((tl.y - br.y) / 2) + br.y;
            if (mWidget.transform.localPosition != newPos)
            {
                mWidget.transform.localPosition = newPos;
            }

            // The size is applied through local scale, and the Center pivot set above keeps it
            // centered.
            Vector3 newScale = new Vector3(br.x - tl.x, tl.y - br.y, 1);
            if (mWidget.transform.localScale != newScale)
            {
                mWidget.transform.localScale = newScale;
            }
        }
    }
}
