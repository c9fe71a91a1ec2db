/*
 * Shows a sub-scene through its own orthographic camera, fitted between two anchors of the
 * "subscene_panel" GUI, plus a second camera that copies it and draws only the sub-scene particle
 * layer on top. show and hide pass on to the base state change and, only when it really changed,
 * toggle the inventory bar, the panel GUI and this object's UIPanel alpha. Every mouse and drop
 * handler ignores the location it is passed and reads the real mouse through the viewport camera,
 * so input only reaches the base class when the pointer lies inside the sub-scene rectangle.
 */
using UnityEngine;

public class SubScene : SubSceneBase
{
	Gui_SubScene subsceneGui;

	UIGameViewport viewport;

	UIPanel m_panel;

	Gui_InventoryBar m_inventory;
	/// <summary>
	/// Looks the "inventory" GUI up on first use and caches it once found; while it is missing this
	/// returns null and tries again on the next access.
	/// </summary>
	Gui_InventoryBar inventory
	{
		get
		{
			if(m_inventory == null)
			{
				m_inventory = GuiManager.current.getGui("inventory") as Gui_InventoryBar;
			}

			return m_inventory;
		}
	}

	public override void initFromXmlNode (GCXmlNode node)
	{
		base.initFromXmlNode (node);
		m_panel = gameObject.AddComponent<UIPanel>();
		// Alpha 0 keeps the sub-scene invisible until show sets it to 1.
		m_panel.alpha = 0;
		depth+= 2000;
	}

	public Vector3 LocalToScreen(Vector3 localCoordinate)
	{
		// Local point to world through this transform, then to screen pixels through the viewport
		// camera; viewport is only set after postInit.
		Vector3 worldCoordinate = transform.TransformPoint(localCoordinate);
		worldCoordinate = viewport.GetComponent<Camera>().WorldToScreenPoint(worldCoordinate);
		
		return worldCoordinate;
	}

	public override void postInit ()
	{
		base.postInit ();

		subsceneGui = GuiManager.current.getGui("subscene_panel") as Gui_SubScene;

		viewport = NGUITools.AddChild<UIGameViewport>(gameObject);
		viewport.Top = subsceneGui.topLeft.transform;
		viewport.Bottom = subsceneGui.bottomRight.transform;
		viewport.Width = 800f;
		viewport.Height = 500f;
		
		
		viewport.sourceCamera = NGUITools.FindInParents<Camera>(subsceneGui.gameObject);
		viewport.GetComponent<Camera>().depth = 2;
		viewport.GetComponent<Camera>().orthographic = true;
		// orthographicSize is half the visible height in world units, so 250 matches the 500
		// viewport height at one unit per pixel.
		viewport.GetComponent<Camera>().orthographicSize = 250f;
		viewport.GetComponent<Camera>().cullingMask = 1 << LayerMask.NameToLayer("Default");
		// Clearing nothing lets this camera draw over whatever lower-depth cameras have already
		// rendered.
		viewport.GetComponent<Camera>().clearFlags = CameraClearFlags.Nothing;
		// Centres the camera on the sub-scene: y is negative because widget coordinates grow
		// downwards, so a 400 by 300 size gives (200, -150, 0).
		viewport.transform.localPosition = new Vector3(size.x/2, -size.y/2, 0);

		UICameraAspect aspect = viewport.gameObject.AddComponent<UICameraAspect>();

		CopyCamera cam = NGUITools.AddChild<CopyCamera>(gameObject);
		cam.name = "SubsceneParticle Camera";
        cam.CamToCopy = viewport.GetComponent<Camera>();
        cam.GetComponent<Camera>().cullingMask = 1 << LayerMask.NameToLayer("SubsceneParticles");
        // Depth 3 renders after the viewport camera at depth 2, so particles appear above the
        // sub-scene content.
        cam.GetComponent<Camera>().depth = 3;
        cam.GetComponent<Camera>().clearFlags = CameraClearFlags.Nothing;
        cam.GetComponent<Camera>().orthographic = true;

        // Deactivates all children, the two new cameras included, until show turns them on again.
        NGUITools.SetActiveChildren(gameObject, false);
    }

	public override bool show (bool locked)
	{
		bool shown = base.show (locked);
		if(shown)
		{
			if(inventory != null)
			{
				inventory.ShowMainBar();
			}
			// The panel is told to offer its controls only when the sub-scene is not locked.
			subsceneGui.showSubscenePanel(!isLocked);
			m_panel.alpha = 1;
		}
		return shown;
	}

	public override void setLocked (bool locked)
	{
		base.setLocked (locked);
		subsceneGui.showSubscenePanel(!isLocked);
	}

	public override bool hide ()
	{
		bool hidden = base.hide();
		if(hidden)
		{
			if(inventory != null)
			{
				inventory.HideMainBar(0f, 0.5f);
			}
			subsceneGui.hideSubscenePanel();
			m_panel.alpha = 0;
		}
		return hidden;
	}

	public override string getMouseCursor(Point2D mouseLoc)
	{
		if(visible && ActiveEnabled && isActive)
		{
			Point2D mousePoint = getMouseCoordinate();
			// The rectangle is in the same coordinates that getMouseCoordinate returns, with y
			// growing downwards.
			Rect rect = new Rect(location.x, location.y, size.x, size.y);

			if(mousePoint.isWithinRect(rect))
			{
				return base.getMouseCursor(mousePoint);
			}
		}

		return string.Empty;
	}

	public override bool mouseDown (Point2D mouseLoc)
	{
		if (visible && ActiveEnabled && isActive)
		{
			Point2D mousePoint = getMouseCoordinate();
			Rect rect = new Rect(location.x, location.y, size.x, size.y);
			if (mousePoint.isWithinRect(rect))
			{
				return base.mouseDown(mousePoint);
			}
		}

		return false;
	}

	public override void mouseMove (Point2D mouseLoc)
	{
		if (visible && ActiveEnabled && isActive)
		{
			Point2D mousePoint = getMouseCoordinate();
			Rect rect = new Rect(location.x, location.y, size.x, size.y);
			if (mousePoint.isWithinRect(rect))
			{
				base.mouseMove(mousePoint);
			}
		}
	}

	public override void mouseUp (Point2D mouseLoc)
	{
		if (visible && ActiveEnabled && isActive)
		{
			Point2D mousePoint = getMouseCoordinate();
			Rect rect = new Rect(location.x, location.y, size.x, size.y);
			if (mousePoint.isWithinRect(rect))
			{
				base.mouseUp(mousePoint);
			}
		}
	}

	public override bool dropItem (Point2D dropLocation, InventoryItem item)
	{
		if(visible && ActiveEnabled && isActive)
		{
			Point2D mousePoint = getMouseCoordinate();
			Rect rect = new Rect(location.x, location.y, size.x, size.y);
			if(mousePoint.isWithinRect(rect))
			{
				return base.dropItem(mousePoint, item);
			}
		}

		return false;
	}

	public Point2D getMouseCoordinate()
	{
		// Screen to world through the viewport camera, then into the parent's local space; y is
		// negated to match downward widget coordinates, so a local point of (100, -50) becomes
		// (100, 50).
		Vector3 worldCoordinate = viewport.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
		worldCoordinate = transform.parent.InverseTransformPoint(worldCoordinate);
		return new Point2D(worldCoordinate.x, -worldCoordinate.y);
	}
}
