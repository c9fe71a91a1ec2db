/*
 * A MonoBehaviour base for a tree of GUI nodes drawn with NGUI: each node holds at most one sprite
 * or texture graphic and a depth-sorted list of child nodes built from XML. Setup runs
 * init(parent) first, which attaches the transform and resolves the scene, then initFromXmlNode,
 * which picks an atlas, creates the graphic, applies depth, layer and visibility, and recursively
 * builds child widgets, activators, targets and workzones; postInit later walks the tree to start
 * or rewind movie textures. Property setters for location, depth, size, alignment and layer push
 * each change straight to the transform and graphic through the recalc methods. Mouse, cursor and
 * tooltip queries enter at a root and descend, converting the point into each child's local space
 * at every level. Saved state is read and written by name through reflection over
 * getSaveDataProperties, with getProperty and setProperty as the fallback for names that are not
 * public members.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/*************************************************************
* @class Widget
* Base class which defines the rendering and functionality
* of a GUI widget.
*************************************************************/

public class Widget : MonoBehaviour
{
	/// <summary>
	/// Key used by getWidgetByPathSafe to match path segments and by getState/applyState to key
	/// child state; initFromXmlNode also copies it to the GameObject name.
	/// </summary>
	public string id;
    protected const float DEPTH_MODIFIER = 0.5f;

	/// <summary>
	/// When false, mouseDown still routes clicks to children while visible is false.
	/// </summary>
	public bool ignoreMouseWhenInvisible = true;
	/// <summary>
	/// Set to 3 by rewind each time it stops a movie texture.
	/// </summary>
	public int stopCounter;
	/// <summary>
	/// Offset given to the graphic's local position in recalcSize, with Y negated for Unity's Y-up
	/// axis.
	/// </summary>
	public Point2D alignmentAdjustment = new Point2D();
	/// <summary>
	/// A parent's mouseDown only forwards to children with this set; XML can raise it but never
	/// lower a value that is already true.
	/// </summary>
	public bool isClickable;

	/// <summary>
	/// Grayscale hit mask sampled by isPointWithinMap; while null that method samples the graphic's
	/// own alpha instead.
	/// </summary>
	public Texture2D Clickmap;
	/// <summary>
	/// Maximum distance from the mouse-area center accepted by isClickWithinRadius; at the default
	/// 0 only the exact center passes.
	/// </summary>
	public float clickRadius;
	public bool debugClickbox;

	/// <summary>
	/// Returned by getMouseCursor when the point is inside this widget and no child supplied a
	/// cursor.
	/// </summary>
	protected string cursorID = string.Empty;
	/// <summary>
	/// Localization key, translated through Localization.Localize only when getToolTip returns it.
	/// </summary>
	protected string tooltip = string.Empty;

	/// <summary>
	/// Set in init when the parent is a Scene or a GhostGameWidget; initAtlas dereferences it, so
	/// it must be resolved before initFromXmlNode.
	/// </summary>
	protected Scene scene;
	protected Mesh mesh;
	protected MeshFilter filter;
	protected Collider meshCollider;
	/// <summary>
	/// Read by play, pause, resume, rewind and stop for movie textures, and destroyed by delTree.
	/// </summary>
	protected Material material;

	protected Widget parent;
	/// <summary>
	/// Child currently hovered; mouseMove keeps it until the point leaves it and its
	/// mouseHover(false) also returns false.
	/// </summary>
	protected Widget focusedWidget;
	/// <summary>
	/// Order here is hit-test, cursor and update order; it is re-sorted with WidgetDepthSorter
	/// after adds, removals and once all XML children exist.
	/// </summary>
	protected List<Widget> children = new List<Widget>();

	/// <summary>
	/// Chooses between play and rewind in postInit.
	/// </summary>
	protected bool autoplay;
	/// <summary>
	/// Raw "texture" attribute; its last path segment becomes spriteID and it also seeds the
	/// default clickmap name.
	/// </summary>
	public string TextureID = string.Empty;
	/// <summary>
	/// Cleared across a whole subtree by unhookFromVCam.
	/// </summary>
	protected System.Boolean useVCam = true;

	/// <summary>
	/// InitialLocation, InitialSize and InitialRotation are copies taken while loading from XML, so
	/// later moves do not alter them.
	/// </summary>
	public Point2D InitialLocation;
	public Point2D InitialSize;
	public float InitialAlpha;
	public float InitialRotation;
	/// <summary>
	/// Copy of size taken after the children are built.
	/// </summary>
	protected Point2D sizeOriginal = new Point2D();
	/// <summary>
	/// Stored as the negated Z Euler angle with X and Y kept; Unity reports eulerAngles in 0..360,
	/// so setting 90 gives z = -90, read back as 270, and the getter returns -270.
	/// </summary>
	protected float Rotation
	{
		get { return -this.transform.localRotation.eulerAngles.z; }
		set { this.transform.localRotation = Quaternion.Euler(this.transform.localRotation.eulerAngles.x, this.transform.localRotation.eulerAngles.y, -value); }
	}

	/// <summary>
	/// Clip taken from the movie texture by play, pause and resume; stop passes it to
	/// Service_Sound.stop.
	/// </summary>
	protected AudioClip audioClip;
	protected string shaderID = string.Empty;
	protected Point2D mainUVOffset = new Point2D();

	/// <summary>
	/// Atlas chosen by initAtlas; initGraphic creates a sprite from it and isPointWithinMap reads
	/// sprite rects from it.
	/// </summary>
	public UIAtlas spriteAtlas;
	/// <summary>
	/// Either a UISprite or a UITexture once initGraphic runs; the size, alpha, pivot and
	/// visibility code does nothing while it is null.
	/// </summary>
	public UIWidget graphic;
	public string spriteID = string.Empty;
	public string atlasID = string.Empty;
	/// <summary>
	/// hasSprite and hasTexture tell isPointWithinMap and initGraphic whether the graphic actually
	/// has image data.
	/// </summary>
	public bool hasSprite;
	public bool hasTexture;
	
	/// <summary>
	/// Nearest UICamera up the hierarchy, looked up in Awake.
	/// </summary>
	public UICamera myCamera;
	
	/// <summary>
	/// Baseline values captured by SetDefaultProperties and compared by hasStateChanged.
	/// </summary>
	protected Dictionary<string, object> defaultProperties = new Dictionary<string, object>();

    /*********************************************************
    * Public Parameters
    *********************************************************/

	private Point2D _location = new Point2D();
	/// <summary>
	/// Parsed from "hint_location", defaulting to "0,0".
	/// </summary>
	public Point2D hintLocation = new Point2D(0, 0);
	private Point2D _size = new Point2D(0, 0);
	/// <summary>
	/// Point2D is a reference type, so writing location.x directly skips this setter; setProperty
	/// therefore calls recalcPosition itself.
	/// </summary>
	public Point2D location
	{
		get { return _location;}
		set 
		{
			_location = value;
			recalcPosition();
		}
	}
	
	private float _depth;

	/// <summary>
	/// Drives both the transform's local z and the NGUI draw depth; the inequality guard skips the
	/// repositioning and re-sort when the value is unchanged.
	/// </summary>
	public float depth
	{
		get { return _depth; }
		set 
		{
			if (value != _depth)
			{
				_depth = value;
				recalcPosition();

				//  Reorder the child widget collection so painting order is maintained
				children.Sort(new WidgetDepthSorter());
			}
		}
	}

	private int _layer;

	public int layer
	{
		get { return _layer; }
		set 
		{
			_layer = value;
			recalcLayer();
		}
	}

	public Point2D size
	{
		get { return _size;}
		set 
		{
			_size = value;
			recalcSize();
		}
	}

	private Alignment _alignment;

	public Alignment alignment
	{
		get { return _alignment; }
		set 
		{ 
			_alignment = value;
			recalcSize();
		}
	}

	/// <summary>
	/// Public raw flag; writing it directly skips the propagation done by the visible setter.
	/// </summary>
	public bool _visible = true;
	/// <summary>
	/// The setter recomputes effective visibility from this widget and all ancestors, then pushes
	/// it down the subtree.
	/// </summary>
	public bool visible
	{
		get { return _visible; }
		set
		{
			_visible = value;
			processVisibilityTree(getVisibilityChainResult());

			if (graphic != null)
			{
				graphic.Update();
			}
		}
	}
	
	private bool activeEnabled = true;

	/// <summary>
	/// Public property so the reflection save code, which finds public members only, can reach the
	/// private flag; when false, cursor, tooltip and mouseDown queries return empty or false.
	/// </summary>
	public bool ActiveEnabled
	{
		get { return activeEnabled; }
		set 
		{
			activeEnabled = value;
		}
	}

	protected float _alpha = 1f;
	/// <summary>
	/// Routed through setAlpha so the graphic's alpha is kept in step.
	/// </summary>
	public float alpha
	{
		get { return _alpha; }
		set { setAlpha(value); }
	}

    /*********************************************************
    * Public Functions
    *********************************************************/

	/**
	 * Initializes the widget's containing transform.
	 */
	public virtual void init(Widget parent)
	{
		// Must run before initFromXmlNode because initAtlas reads parent and scene.
		this.parent = parent;
		this.transform.parent = parent.transform;
		this.transform.localScale = Vector3.one;

		if (parent != null)
        {
			// A Scene parent is the scene itself; a GhostGameWidget parent shares its own scene.
			if (parent is Scene)
            {
				scene = (Scene)parent;
            }
			else if (parent is GhostGameWidget)
            {
				scene = ((GhostGameWidget)parent).getScene();
            }
        }
	}

	/**
	 * Initializes the widget based upon the passed xml node
	 */
	public virtual void initFromXmlNode(GCXmlNode node)
	{
		// The id also becomes the GameObject name, so hierarchy names match path segments.
		id = node.getAttribute("id");
		name = id;
		location = new Point2D(node.getAttribute("location"));
		InitialLocation = location.copy();
		size = new Point2D(node.getAttribute("size"));
		InitialSize = size.copy();
		cursorID = node.getAttribute("cursor");
		tooltip = node.getAttribute("tooltip");

		// Only raises the flag; a subclass or inspector setting of true survives a missing or
		// false attribute.
		if (!isClickable)
		{
			isClickable = GCTools.stringToBool(node.getAttribute("isClickable"), false);
		}

		// Atlas must be resolved first, because initGraphic chooses sprite or texture by checking
		// spriteAtlas.
		initAtlas(node);
		initGraphic(node);

		// Fallback clickmap when the atlas gave none: the "clickmap" attribute or else TextureID
		// plus "_clickmap", e.g. "rooms/door" loads "rooms/door_clickmap".
		if (graphic != null && Clickmap == null)
		{
			string clickmapPath = node.getAttribute("clickmap");

			if (string.IsNullOrEmpty(clickmapPath))
			{
				clickmapPath = this.TextureID + "_clickmap";
			}

			Clickmap = TextureManager.loadTexture(clickmapPath);
		}

		depth = GCTools.stringToFloat(node.getAttribute("depth"));
		// Unity's NameToLayer gives -1 for unknown names, so "5" falls through to the numeric
		// parse and yields layer 5; a name that maps to 0 also takes the numeric path.
		if (!string.IsNullOrEmpty(node.getAttribute("layer")))
		{
			if (LayerMask.NameToLayer(node.getAttribute("layer")) > 0)
			{
				layer = LayerMask.NameToLayer(node.getAttribute("layer"));
			}
			else
			{
				layer = GCTools.stringToInt(node.getAttribute("layer"));
			}

			this.gameObject.AddComponent<UIPanel>();
		}

		autoplay = GCTools.stringToBool(node.getAttribute("autoplay"), false);
		// Set after the graphic exists so processVisibilityTree can toggle it; children set their
		// own visibility later through the chain check, which includes this widget.
		visible = GCTools.stringToBool(node.getAttribute("visible"), true);

		// Shrinks any box collider to unit size and adds a trigger sphere; the larger of size.x
		// and size.y is passed as the attribute fallback, e.g. 40 by 60 gives 60.
		if (node.hasAttribute("clickradius"))
		{
			if (this.GetComponent<Collider>() is BoxCollider)
			{
				BoxCollider boxCollider = this.GetComponent<Collider>() as BoxCollider;
				boxCollider.size = new Vector3(1, 1, 1);
			}

			SphereCollider sphereCollider = this.gameObject.AddComponent<SphereCollider>();
			sphereCollider.isTrigger = true;			
			sphereCollider.radius = GCTools.stringToFloat(node.getAttribute("clickradius", Mathf.Max(size.x, size.y).ToString()));
		}

		// Children are built after this widget's own graphic, depth and visibility are final.
		instantiateChildren(node);

		sizeOriginal = size.copy();

		setRotation(GCTools.stringToFloat(node.getAttribute("rotation")));
		// Read back from the transform, so it holds the Rotation getter's value, not the XML
		// number.
		InitialRotation = getRotation();		
		hintLocation = GCTools.csvToPoint(node.getAttribute("hint_location", "0,0"));
    }

	/// <summary>
	/// Decision order: an "atlas" equal to the parent's shares the parent's atlas and clickmap;
	/// equal to the scene's shares the scene's; any other loads from asset bundles with
	/// "&lt;atlasID&gt;_clickmap" unless "clickmap" is given; with no attribute it takes the
	/// parent's atlas if set, else the scene's.
	/// </summary>
	public virtual void initAtlas(GCXmlNode node)
	{
		atlasID = node.getAttribute("atlas");
		string clickmapName = node.getAttribute("clickmap");

        if (!string.IsNullOrEmpty(atlasID))
        {
			if (atlasID != parent.atlasID)
            {
				if (atlasID != scene.atlasID)
                {
					// try to load the atlas from the asset bundles
					GameObject go = myBundleManager.loadPrefabFromAssetBundle(atlasID);
					spriteAtlas = go.GetComponent<UIAtlas>();

					if (string.IsNullOrEmpty(clickmapName))
					{
						clickmapName = this.atlasID + "_clickmap";
					}
					Clickmap = myBundleManager.loadTextureFromAssetBundle(clickmapName);
                }
				else
                {
					// try to grab it from the scene or the master scene
					spriteAtlas = scene.spriteAtlas;
					Clickmap = scene.Clickmap;
                }
            }
            else
            {
				spriteAtlas = parent.spriteAtlas;
				Clickmap = parent.Clickmap;
            }
        }
		else if(parent.spriteAtlas != null)
        {
			// defer to the parent for the atlas
			spriteAtlas = parent.spriteAtlas;
			Clickmap = parent.Clickmap;
        }
		else
        {
			// defer to the scene for the atlas
			spriteAtlas = scene.spriteAtlas;
			Clickmap = scene.Clickmap;
        }
	}

	/// <summary>
	/// Uses a UISprite when the atlas holds a sprite named after the texture path's last segment,
	/// else a UITexture from "data/images/"; LastIndexOf gives -1 without a slash, so "rooms/door"
	/// yields "door" and "door" stays "door".
	/// </summary>
	public virtual void initGraphic(GCXmlNode node)
	{
		TextureID = node.getAttribute("texture");

		spriteID = TextureID.Substring(TextureID.LastIndexOf("/") + 1);
		if (spriteAtlas != null && !string.IsNullOrEmpty(spriteID))
        {
			if(spriteAtlas.GetSprite(spriteID) != null)
            {
				UISprite sprite = NGUITools.AddSprite(gameObject, spriteAtlas, spriteID);
				bool sliced = GCTools.stringToBool(node.getAttribute("sliced", "false"));

				if (sliced)
					sprite.type = UISprite.Type.Sliced;
				else
					sprite.type = UISprite.Type.Simple;

				graphic = sprite;
				sprite.spriteName = spriteID;
				hasSprite = true;
            }
			else
            {
				addTexture("data/images/" + TextureID, "Unlit/Transparent Colored");
            }
        }
        else
        {
			addTexture( "data/images/" + TextureID, "Unlit/Transparent Colored");
        }

		// Always true after the branches above, since addTexture assigns graphic even when loading
		// fails; such a graphic is given alpha 0 so nothing shows.
		if (this.graphic != null)
		{
			this.alignmentAdjustment = new Point2D(node.getAttribute("alignment_adjustment"));
			this.alignment = GCTools.stringToAlignment(node.getAttribute("align"), Alignment.TOPLEFT);

			if(this.hasSprite || this.hasTexture)
				this.setAlpha(GCTools.stringToFloat(node.getAttribute("alpha", "1")));
			else
				this.setAlpha(0);
		}
	}

	/// <summary>
	/// graphic is assigned before loading, so a missing texture leaves an empty UITexture with
	/// hasTexture false.
	/// </summary>
	private void addTexture(string texID, string shader)
	{
		UITexture texture = NGUITools.AddWidget<UITexture>(this.gameObject);
		graphic = texture;
		Texture2D tex = TextureManager.loadTexture(texID);
		if (tex != null)
		{
			graphic.mainTexture = tex;
			texture.shader = Shader.Find(shader);
			hasTexture = true;
        }
	}

	/// <summary>
	/// Looks up each saved name as a public property, then a public field, then getProperty;
	/// Dictionary.Add throws on a repeated name, so the list must hold each name once. Recurses
	/// into every child.
	/// </summary>
	public void SetDefaultProperties()
	{
		Type thisType = this.GetType();
		List<string> saveDataProperties = this.getSaveDataProperties();

		defaultProperties.Clear();

		foreach (string property in saveDataProperties)
		{
			System.Reflection.PropertyInfo propInfo = thisType.GetProperty(property);

			if (propInfo != null)
			{
				defaultProperties.Add(property, propInfo.GetValue(this, null));
			}
			else
			{
				System.Reflection.FieldInfo fieldInfo = thisType.GetField(property);

				if (fieldInfo != null)
				{
					defaultProperties.Add(property, fieldInfo.GetValue(this));
				}
				else
				{
					object value = getProperty(property);

					if (value != null)
					{
						defaultProperties.Add(property, value);
					}
					else
					{
						Debug.LogWarning("property '" + property + "' is not accessable on widget '" + this.id + "'.");
					}
				}
			}
		}

		foreach (Widget child in getChildren())
		{
			child.SetDefaultProperties();
		}
	}

	/// <summary>
	/// Depth-first: all children finish before this widget plays or rewinds its own movie.
	/// </summary>
	public virtual void postInit()
	{
		foreach (Widget child in children)
        {
			child.postInit();
        }

		if (this.autoplay)
		{
			this.play();
        }
		else
        {
			this.rewind();
        }
	}

	public Scene getScene()
	{
		return this.scene;
	}

	void Awake()
    {
		this.myCamera = NGUITools.FindInParents<UICamera>(this.gameObject);
	}

	public virtual void setRotation(float rotation)
	{
		setRotation(rotation, true);
	}

	/// <summary>
	/// Values of 360 or more wrap, e.g. 450 becomes 90; with lockPositive a negative such as -90
	/// becomes 270.
	/// </summary>
	public void setRotation(float rotation, bool lockPositive)
    {
		if (rotation >= 360)
		{
			rotation %= 360;
		}

		if (lockPositive && rotation < 0)
		{
			rotation = 360 + rotation;
		}

		Rotation = rotation;
	}

	public float getRotation()
	{
		return Rotation;
	}

	/// <summary>
	/// Standard 2D rotation about origin with degrees turned to radians; (1,0) about (0,0) by 90
	/// gives about (0,1), since cos of 90 degrees in floating point is not exactly zero.
	/// </summary>
	public Point2D rotatePoint(Point2D point, Point2D origin, double deg)
    {
        deg *= Constants.DEG_TO_RAD;

        return new Point2D()
        {
            x = (origin.x + (float)System.Math.Cos(deg) * (point.x - origin.x) - (float)System.Math.Sin(deg) * (point.y - origin.y)),
            y = (origin.y + (float)System.Math.Sin(deg) * (point.x - origin.x) + (float)System.Math.Cos(deg) * (point.y - origin.y))
        };
	}

	public Point2D getAbsoluteLocation()
	{
		// A fresh copy of the local location; no parent offsets are added.
		return new Point2D(location.x, location.y);
	}

	public Point2D getAbsoluteScreenLocation()
	{
		Point2D ret = new Point2D();
		// Converts this transform's world position through the game camera into screen pixels.
		Vector3 pos = Game.current.gameCamera.cachedCamera.WorldToScreenPoint(this.transform.position);
		ret.x = pos.x;
		ret.y = pos.y;

		return ret;
	}
	
	/// <summary>
	/// Widget coordinates are Y-down while Unity's local space is Y-up, hence flipY; depth 3.7
	/// gives z 3.7 and NGUI depth 1000 - 3 = 997, so larger depths draw earlier.
	/// </summary>
	protected virtual void recalcPosition()
	{
		Point2D loc = getAbsoluteLocation ().flipY ();
				
		if (graphic != null)
		{
			graphic.depth = 1000 - (int)depth;
		}
		this.transform.localPosition = new Vector3(loc.x, loc.y, depth);
	}

	/// <summary>
	/// Unity has layers 0..31; anything outside 1..31 is sent to 0, e.g. 40 becomes 0.
	/// </summary>
	protected virtual void recalcLayer()
	{
		if (layer > 0 && layer < 32)
		{
			GCTools.MoveToLayer(gameObject.transform, layer);
        }
		else
		{
			GCTools.MoveToLayer(gameObject.transform, 0);
		}

		
		//  Cheesy refresh - UI doesn't re-render unless we toggle active
		NGUITools.SetActive(gameObject, false);
		NGUITools.SetActive(gameObject, true);
	}

	
	/// <summary>
	/// Maps alignment to an NGUI pivot, with any unlisted value getting Center, then scales the
	/// graphic to size and matches a BoxCollider's x and y while keeping its z.
	/// </summary>
	private void recalcSize()
	{
		if (graphic != null)
		{
			switch (alignment)
			{
				case Alignment.TOPLEFT:
					graphic.pivot = UIWidget.Pivot.TopLeft;
					break;
				case Alignment.TOP:
					graphic.pivot = UIWidget.Pivot.Top;
					break;
				case Alignment.TOPRIGHT:
					graphic.pivot = UIWidget.Pivot.TopRight;
					break;
				case Alignment.RIGHT:
					graphic.pivot = UIWidget.Pivot.Right;
					break;
				case Alignment.BOTTOM:
					graphic.pivot = UIWidget.Pivot.Bottom;
					break;
				case Alignment.LEFT:
					graphic.pivot = UIWidget.Pivot.Left;
					break;
				case Alignment.CENTER:
				default:
					graphic.pivot = UIWidget.Pivot.Center;
					break;
			}

			if (graphic is UISprite)
			{
				GCTools.ScaleSprite(graphic as UISprite, new Vector3(size.x, size.y, 1), true);
			}
			else
			{
				graphic.transform.localScale = new Vector3(size.x, size.y, 1);
			}

			BoxCollider collider = this.GetComponent<BoxCollider>();
			if (collider != null)
			{
				collider.size = new Vector3(size.x, size.y, collider.size.z);
			}

			// UI flipped negative/positive for Y axis
			graphic.transform.localPosition = new Vector3(alignmentAdjustment.x, -alignmentAdjustment.y);
		}
	}

	/// <summary>
	/// Bounds of the NGUI widgets under this transform, with Y negated into the Y-down convention;
	/// with no graphic an empty Rect is returned.
	/// </summary>
	public virtual Rect getMouseArea()
	{
		Rect ret;
		ret = new Rect();
        if (graphic != null)
        {
			Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(this.transform);

			ret.xMin = bounds.min.x;
			ret.xMax = bounds.max.x;

			ret.yMin = -bounds.max.y;
			ret.yMax = -bounds.min.y;
        }

		return ret;		
	}

    /*********************************************************
    * Protected Functions
    *********************************************************/

	protected void instantiateChildren(GCXmlNode node)
	{
		processWidgetChildren(node);
		processActivatorChildren(node);
		processTargetChildren(node);

		children.Sort(new WidgetDepthSorter());
	}

	private void processTargetChildren(GCXmlNode node)
	{
		foreach (GCXmlNode child in node.getChildren("target"))
		{
			if (child != null)
			{
				string typeString = child.getAttribute("type");
				
				// An empty type maps to the class "Target", otherwise "Target_" plus the type,
				// resolved by name through Type.GetType.
				if(typeString == string.Empty)
					typeString = "Target";
				else
					typeString = "Target_"+typeString;
				
				GameObject target = new GameObject(child.getAttribute("id"));
				Target wtarget = target.AddComponent(Type.GetType(typeString)) as Target;
				wtarget.init(this);
				wtarget.initFromXmlNode(child);
				children.Add(wtarget);
			}
		}

		foreach (GCXmlNode child in node.getChildren("workzone"))
		{
			if (child != null)
			{
				GameObject target = new GameObject(child.getAttribute("id"));

				Workzone wz = target.AddComponent<Workzone>();

				wz.init(this);
				wz.initFromXmlNode(child);
				children.Add(wz);
			}
		}
	}

	private void processActivatorChildren(GCXmlNode node)
	{
		foreach (GCXmlNode child in node.getChildren("activator"))
		{
			Activator current = null;

			try
			{
				GameObject activatorObject = new GameObject(child.getAttribute("id"));
				
				// An unresolved type name leads to the caught exception; current stays null and
				// the loop skips that child.
				current = activatorObject.AddComponent(Type.GetType("Activator_" + child.getAttribute("type"))) as Activator;
			}
			catch (ArgumentNullException)
			{
				Debug.LogError("Couldn't find an activator of type '" + child.getAttribute("type") + "'");
			}

			if (current == null)
				continue;

			current.init(this);
			current.initFromXmlNode(child);
			children.Add(current);
		}
	}

	/// <summary>
	/// Each child gets init, then addChild, then initFromXmlNode, so its parent link and transform
	/// are in place before its initAtlas reads them.
	/// </summary>
	private void processWidgetChildren(GCXmlNode node)
	{
		foreach (GCXmlNode child in node.getChildren("widget"))
		{
            GhostGameWidget newChild = GhostGameWidget.createDynamicWidget(child.getAttribute("type"));

			if (newChild == null)
			{
				Debug.LogError("GameObject for GhostGameWidget '" + child.getAttribute("id") + "' failed to create!");
			}
			else
			{
				newChild.gameObject.name = child.getAttribute("id");
				newChild.init(this);
				this.addChild(newChild);
				newChild.initFromXmlNode(child);
			}
		}
	}

	/**
	 * Adds the given child widget to this widget's child collection
	 * 
	 * @param widget: The child widget
	 */
	public void addChild(Widget widget)
	{
		widget.parent = this;
		widget.transform.parent = this.transform;
		children.Add(widget);
		children.Sort(new WidgetDepthSorter());
	}

	/**
	 * Given a widget ID, returns the child with that ID if it exists
	 * 
	 * @param id: The ID of the child we're looking for
	 */
	public Widget getChild(string id)
	{
		// The id is treated as a dotted path and a miss is logged as an error.
		return getWidgetByPath(id);
	}
	
	/**
	 * Removes the given widget from this widget's children
	 *
	 * @param child: The widget to remove as a child of this widget
	 */
	public bool removeChild(Widget child)
	{
		// Clears the parent link and detaches the transform only when the child was actually in
		// the list.
		if(children.Remove(child))
		{
			child.parent = null;
			child.transform.parent = null;
			children.Sort(new WidgetDepthSorter());
			return true;
		}
		
		return false;
	}

	/**
	 * Returns representation of the children of this widget
	 */
	public List<Widget> getChildren()
	{
		return children;
	}

	/// <summary>
	/// True only when this widget and every ancestor up to the root have visible set.
	/// </summary>
	public bool getVisibilityChainResult()
	{
		if (!visible)
		{
			return visible;
		}

		if (parent != null)
		{
			return parent.getVisibilityChainResult();
		}

		return true;
	}

	/// <summary>
	/// A widget enables its graphic only when both the inherited value and its own flag are true,
	/// then passes that result down; a widget without a graphic returns at once, leaving its
	/// descendants untouched.
	/// </summary>
	public void processVisibilityTree(bool startingValue)
	{
        if (graphic != null)
        {
			graphic.enabled = startingValue && visible ? true : false;

			foreach (Widget child in children)
			{
				child.processVisibilityTree(graphic.enabled != false);
			}
        }			
	}

	public void setAlpha(float value)
    {
	   	_alpha = value;

		if (graphic != null)
		{
			graphic.alpha = value;
		}
	}

	/// <summary>
	/// Converts world space to relative space
	/// </summary>
	/// <param name="mouseLoc">Point in world space</param>
	/// <returns>mouse location in component space</returns>
	public Point2D getLocalMouseLocation(Point2D mouseLoc)
	{
		Vector3 conv = new Vector3(mouseLoc.x, -mouseLoc.y, 0);
		conv = this.transform.parent.TransformPoint(conv);
		conv = this.transform.InverseTransformPoint(conv);

		return new Point2D(conv.x, -conv.y);
	}

	/// <summary>
	/// The first child in list order whose bounds contain the point and that yields a non-empty
	/// cursor wins; otherwise this widget's own cursorID applies if the point is inside it.
	/// </summary>
	public virtual string getMouseCursor(Point2D mouseLocation)
	{
		if (!this.ActiveEnabled || Game.current.gameIsPaused)
			return string.Empty;

		string retCursor = string.Empty;
		Point2D localMouse = getLocalMouseLocation(mouseLocation);

		if (children.Count > 0)
		{
			foreach (Widget child in children)
			{
				if (child.isPointWithinBounds(localMouse))
				{
					retCursor = child.getMouseCursor(localMouse);
					if (!string.IsNullOrEmpty(retCursor))
						return retCursor;
				}
			}
		}

		if (this.isPointWithinBounds(mouseLocation))
		{
			return this.cursorID;
		}

		return string.Empty;
	}

	public virtual string getToolTip(Point2D mouseLocation)
    {
		if (!this.ActiveEnabled || Game.current.gameIsPaused)
			return string.Empty;

		string retTooltip = string.Empty;

		// Children are asked without a bounds check here; each one tests its own bounds before
		// returning its tooltip.
		foreach (Widget child in children)
		{
			retTooltip = child.getToolTip(this.getLocalMouseLocation(mouseLocation));
			if (!string.IsNullOrEmpty(retTooltip))
				return retTooltip;
		}

		if (!string.IsNullOrEmpty(this.tooltip) && this.isPointWithinBounds(mouseLocation))
		{
			return Localization.Localize(this.tooltip);
		}

		return string.Empty;
	} 

	public virtual void localUpdate (float deltaTime)
	{
		// Default behavior
		this.updateChildren(deltaTime);
	}

	/// <summary>
	/// Each update ticks every child in list order with the same deltaTime.
	/// </summary>
	public virtual void updateChildren (float deltaTime)
	{
		// Default behavior
		if (children.Count > 0)
		{
			foreach (Widget child in children)
			{
				child.localUpdate(deltaTime);
			}
		}
	}

	/// <summary>
	/// Broadcast to every child regardless of bounds, each with the point converted into this
	/// widget's space.
	/// </summary>
	public virtual void mouseUp(Point2D mouseLoc)
	{
		foreach(Widget child in children)
		{
			child.mouseUp(getLocalMouseLocation(mouseLoc));
		}
	}
	
	public virtual void mouseDrag(Vector2 delta)
	{
		foreach(Widget child in children)
		{
			// The drag delta is passed down unchanged, not converted into local space.
			child.mouseDrag(delta);
		}
	}

	/// <summary>
	/// With children, only a clickable child under the point can handle the click and the first one
	/// returning true stops the loop; a widget with no children reports a hit from its own bounds
	/// alone.
	/// </summary>
	public virtual bool mouseDown(Point2D mouseLoc)
	{
		if (!this.activeEnabled)
			return false;
		
		if (visible || !ignoreMouseWhenInvisible) // Some sprite sheets (dart game) keep everything always on, so we need to disable mouse handling on deactivated parts
		{
			if (children.Count > 0)
			{
				bool mouseDownHandled = false;

				foreach (Widget child in children)
				{
					if (child.isClickable && child.isPointWithinBounds(getLocalMouseLocation(mouseLoc)))
					{
						mouseDownHandled = child.mouseDown(getLocalMouseLocation(mouseLoc));
						if (mouseDownHandled)
						{
							break;
						}
					}
				}

				return mouseDownHandled;
			}
			else if (isPointWithinBounds(mouseLoc))
			{
				return true;
			}
		}

		return false;
	}

	public virtual bool mouseHover(bool isOver)
	{
		// Base widgets never accept hover, so mouseMove can only focus subclasses that override
		// this.
		return false;
	}

	public void setFocusWidget(Widget focus)
	{
		focusedWidget = focus;
	}

	//The point's coordinates are relative to this widget, not absolute
	public virtual void mouseMove(Point2D mouseLocation)
	{
		Point2D childLocation = getLocalMouseLocation(mouseLocation);

		if (focusedWidget != null)
		{
			if (!focusedWidget.isPointWithinBounds(childLocation) && focusedWidget.mouseHover(false) == false)
			{
				focusedWidget = null;
			}
		}

		foreach (Widget child in children)
		{
			child.mouseMove(childLocation);
					
			if (focusedWidget == null && child.isPointWithinBounds(childLocation) && child.mouseHover(true))
			{
				focusedWidget = child;
			}
		}
	}

	/// <summary>
	/// Takes a point in the parent's space and tests it against getMouseArea in this widget's
	/// space.
	/// </summary>
	public virtual bool isPointWithinBounds(Point2D mouseLoc)
	{
		Point2D localLoc = getLocalMouseLocation(mouseLoc);

		Rect rec = getMouseArea();
        if (localLoc.isWithinRect(rec))
        {
			return true;
        }

		return false;
	}
	
	/// <summary>
	/// Modified version of the original isPointWithinBounds. Returns true only if mouseLoc is in a part of rectangle that also has stuff painted on it.
	///  - hitbox has to cover it.
	/// Widgets that support it override this extension point function.
	/// </summary>
	/// <param name="mouseLoc">Input mouse location in absolute coordinates</param>
	/// <returns></returns>
	public virtual bool isPointWithinMap(Point2D mouseLoc)
	{
		if (this.graphic != null && (hasTexture || hasSprite))
        {
			Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(this.transform);

			mouseLoc.x -= bounds.min.x;
			mouseLoc.y += bounds.max.y;

			if (this.graphic is UISprite)
			{
				UIAtlas.Sprite sprite = spriteAtlas.GetSprite(spriteID);
				if(sprite != null)
				{
					mouseLoc.x += sprite.outer.xMin;
					mouseLoc.y += sprite.outer.yMin;
				}
				else
					return false;
			}
			float x = mouseLoc.x / this.graphic.mainTexture.width;
			float y = 1f - mouseLoc.y / this.graphic.mainTexture.height;

			if (this.Clickmap != null)
			{
				// Hit when the clickmap pixel's grayscale exceeds 0.05; without a clickmap the
				// graphic texture's alpha must exceed 0.05.
				Color pix = this.Clickmap.GetPixelBilinear(x, y);
				return pix.grayscale > .05f;
			}
			else
			{
				Color pix = ((Texture2D)this.graphic.mainTexture).GetPixelBilinear(x, y );
				return pix.a > .05f;
			}
        }

        return false;		
	}

	/// <summary>
	/// Used for Activator widgets. Drag/click events fail if you're outside of Click radius
	/// </summary>
	/// <returns>True if the input point is within the click radius of the widget's center</returns>
	public virtual bool isClickWithinRadius(Point2D mouseLoc)
	{
		Rect rec = getMouseArea();

		Point2D center = new Point2D(rec.xMax - (rec.width / 2), rec.yMax - (rec.height / 2));
		if (center.getDistanceTo(mouseLoc) <= clickRadius)
			return true;
 
		return false;
	}

	public void OnPostRender()
	{
		if(Constants.DEBUG_MODE && this.enabled)		
			DrawDebugRectangle();
	}

	/// <summary>
	/// Draws four red lines around size starting at the screen position, offset by half the size
	/// for CENTER alignment, and labels it with id and size; a new Material is created on each
	/// call.
	/// </summary>
	public virtual void DrawDebugRectangle()
	{
		if (this.debugClickbox && this.enabled)
		{
			Point2D pos = getAbsoluteScreenLocation();
			if (this.alignment == Alignment.CENTER)
			{
				pos.x -= (this.size.x / 2);
				pos.y -= (this.size.y / 2);
			}

			Vector3 point1 = new Vector3(pos.x, pos.y, 0);
			Vector3 point2 = new Vector3(pos.x + this.size.x, pos.y, 0);
			Material lineMat = new Material(Shader.Find("Diffuse"));

			GCTools.renderLine(lineMat, point1, point2, 2f, Color.red);
			point1 = point2; point2.y = pos.y + this.size.y;
			GCTools.renderLine(lineMat, point1, point2, 2f, Color.red);
			point1 = point2; point2.x = pos.x;
			GCTools.renderLine(lineMat, point1, point2, 2f, Color.red);
			point1 = point2; point2.y = pos.y;
			GCTools.renderLine(lineMat, point1, point2, 2f, Color.red);

			GCTools.renderDebugText(this.id + " " + this.size.ToString(), pos);
		}
	}

	public Widget getWidgetByPath(string psvInput)
	{
        // Splits a dotted path such as "panel.button" into ["panel","button"].
        List<string> pathList = GCTools.csvToStringList(psvInput, ".");

		return this.getWidgetByPath(ref pathList);
	}

	public Widget getWidgetByPathSafe(string psvInput)
	{
		List<string> pathList = GCTools.csvToStringList(psvInput, ".");

		return this.getWidgetByPathSafe(ref pathList);
	}

	/// <summary>
	/// The list is consumed as segments match, so the logged name is the first segment that failed
	/// to resolve.
	/// </summary>
	public Widget getWidgetByPath(ref List<string> pathList)
	{
		Widget retWidget = this.getWidgetByPathSafe(ref pathList);

		if (retWidget != null)
		{
			return retWidget;
		}

		Debug.LogError("Couldn't find widget '" + pathList[0] + "' as child of '" + this.id + "'");
		return null;
	}

	/// <summary>
	/// Matches the first direct child whose id equals the head segment, removes it, and recurses
	/// into that child until the list is empty.
	/// </summary>
	public Widget getWidgetByPathSafe(ref List<string> pathList )
    {
		if (pathList.Count > 0)
        {
			foreach (Widget child in this.children)
            {
				if (child.id == pathList[0])
                {
					pathList.RemoveAt(0);
					if (pathList.Count > 0)
						return child.getWidgetByPathSafe(ref pathList);
					else
						return child;
                }
            }
        }

		return null;
    }

	/// <summary>
	/// Acts only on a MeshRenderer whose material's main texture is a movie; it then stops playback
	/// and sets stopCounter to 3.
	/// </summary>
	public void rewind()
	{
		if (this.GetComponent<Renderer>() is MeshRenderer)
        {
			Texture t = material.mainTexture;
			if (t is MovieTexture)
			{
				this.stop();
				this.stopCounter = 3;
			}
		}
	}

	/// <summary>
	/// Starts the movie's audio clip through Service_Sound, the movie, and a movie texture in a
	/// "_Mask" slot when the material has one.
	/// </summary>
	public void play()
	{
		if (this.GetComponent<Renderer>() is MeshRenderer)
        {
			Texture t = material.mainTexture;
			if (t is MovieTexture)
			{
				this.audioClip = ((MovieTexture)material.mainTexture).audioClip;
				Service_Sound.play(this.audioClip, SoundType.EFFECT);
				((MovieTexture)t).Play();
				if (material.HasProperty("_Mask"))
				{
					Texture mask = material.GetTexture("_Mask");
					if (mask is MovieTexture)
					{
						((MovieTexture)mask).Play();
					}
				}
			}
		}
	}

	/// <summary>
	/// Pauses the movie and any "_Mask" movie, storing the clip so a later stop can silence it.
	/// </summary>
	public void pause()
	{
		if (this.GetComponent<Renderer>() is MeshRenderer)
		{
			Texture t = material.mainTexture;
			if (t is MovieTexture)
			{
				this.audioClip = ((MovieTexture)material.mainTexture).audioClip;
				((MovieTexture)t).Pause();
				if (material.HasProperty("_Mask"))
				{
					Texture mask = material.GetTexture("_Mask");
					if (mask is MovieTexture)
					{
						((MovieTexture)mask).Pause();
					}
				}
            }
        }
	}

	public void resume()
	{
		if (this.GetComponent<Renderer>() is MeshRenderer)
		{
			Texture t = material.mainTexture;
			if (t is MovieTexture)
			{
				this.audioClip = ((MovieTexture)material.mainTexture).audioClip;
				((MovieTexture)t).Play();
				if (material.HasProperty("_Mask"))
				{
					Texture mask = material.GetTexture("_Mask");
					if (mask is MovieTexture)
					{
						((MovieTexture)mask).Play();
					}
				}
			}
		}
	}

	public void stop()
	{
		// The sound is stopped before checking the texture type, so this runs for any material
		// main texture.
		Service_Sound.stop(this.audioClip);

		Texture t = this.material.mainTexture;
		if (t is MovieTexture)
		{
			((MovieTexture)t).Stop();
			if (this.material.HasProperty("_Mask"))
			{
				Texture mask = this.material.GetTexture("_Mask");
				if (mask is MovieTexture)
				{
					((MovieTexture)mask).Stop();
				}
			}
		}
	}

	/// <summary>
	/// Depth-first teardown: children are destroyed first, then this widget's mesh, material and
	/// GameObject; Unity's Destroy takes effect at the end of the frame.
	/// </summary>
	public virtual void delTree()
	{
		foreach (Widget child in children)
        {
			child.delTree();
        }
		children.Clear();
			
		if (this.mesh != null)
		{
			UnityEngine.Object.Destroy(mesh);
			this.mesh = null;
		}

		if (this.material != null)
		{
			UnityEngine.Object.Destroy(material);
			this.material = null;
		}

		UnityEngine.Object.Destroy(this.gameObject);
	}

	/// <summary>
	/// Shifts the whole subtree by the same amount; each depth setter repositions its widget and
	/// re-sorts that widget's children.
	/// </summary>
	public void adjustDepthTree(float value)
    {
		this.depth += value;

		foreach (Widget child in this.children)
        {
			child.adjustDepthTree(value);
        }
    }

	public void unhookFromVCam()
    {
		this.useVCam = false;

		foreach (Widget child in this.children)
		{
			child.unhookFromVCam();
		}
	}

	/// <summary>
	/// Collects values in the same lookup order as SetDefaultProperties, keeps the first entry for
	/// a repeated name, skips null getProperty results, and nests each child's state under its id.
	/// </summary>
	public virtual WidgetStateData getState()
	{
		preGetState();

		WidgetStateData retData = new WidgetStateData();
		List<string> saveDataProperties = this.getSaveDataProperties();
		Dictionary<string, object> propertyValues = new Dictionary<string, object>();
		Type thisType = this.GetType();
		
		foreach (string property in saveDataProperties)
		{
			System.Reflection.PropertyInfo propInfo = thisType.GetProperty(property);

			if (propInfo != null)
			{
				if (!propertyValues.ContainsKey(property))
				{
					propertyValues.Add(property, propInfo.GetValue(this, null));
				}
			}
			else
			{
				System.Reflection.FieldInfo fieldInfo = thisType.GetField(property);

				if (fieldInfo != null)
				{
					if(!propertyValues.ContainsKey(property))
					{
						propertyValues.Add(property, fieldInfo.GetValue(this));
					}
				}
				else
				{
					object value = getProperty(property);

					if (value != null)
					{
						if (!propertyValues.ContainsKey(property))
						{
							propertyValues.Add(property, value);
						}
					}
				}
			}
		}

		foreach (Widget child in getChildren())
		{
			WidgetStateData childData = child.getState();
			retData.childData.Add(child.id, childData);
		}
		
		retData.rawData.dataList = propertyValues;

		return retData;
	}

	/// <summary>
	/// Compares ToString forms against the stored defaults, so alpha 1 versus 0.5 differs as "1"
	/// and "0.5"; names without a default are ignored, and any changed descendant also counts.
	/// </summary>
	public virtual bool hasStateChanged()
	{
		List<string> saveDataProperties = this.getSaveDataProperties();
		Type thisType = this.GetType();

		foreach (string property in saveDataProperties)
		{
			if (!defaultProperties.ContainsKey(property))
				continue;

			System.Reflection.PropertyInfo propInfo = thisType.GetProperty(property);

			if (propInfo != null)
			{
				if (defaultProperties[property].ToString() != propInfo.GetValue(this, null).ToString())
				{
					return true;
				}
			}
			else
			{
				System.Reflection.FieldInfo fieldInfo = thisType.GetField(property);
				if (fieldInfo != null)
				{
					if (defaultProperties[property].ToString() != fieldInfo.GetValue(this).ToString())
					{
						return true;
					}
				}
				else
				{
					object value = getProperty(property);
					if (value != null && defaultProperties[property].ToString() != value.ToString())
					{
						return true;
					}
				}
			}
		}

		foreach (Widget child in getChildren())
		{
			if (child.hasStateChanged())
			{
				return true;
			}
		}

		return false;
	}

	public virtual void preGetState()
	{
	}

	public virtual void preApplyState()
    {
    }

	public virtual void postApplyState()
    {
    }

	/// <summary>
	/// Runs preApplyState, writes each saved value through property, field or setProperty, recurses
	/// into children whose id appears in childData, and finishes with postApplyState.
	/// </summary>
	public void applyState(WidgetStateData widgetStateData)
	{
		preApplyState();

		Type thisType = this.GetType();

		foreach(var pair in widgetStateData.rawData.dataList)
        {
			System.Reflection.PropertyInfo propInfo = thisType.GetProperty(pair.Key);

			if (propInfo != null)
			{
				object value = pair.Value;
				// Convert.ChangeType bridges mismatched stored types, e.g. a double 0.5 written
				// into the float alpha property.
				if (propInfo.PropertyType != value.GetType())
					value = Convert.ChangeType(value, propInfo.PropertyType);
				propInfo.SetValue(this, value, null);
			}
			else
			{
				System.Reflection.FieldInfo fieldInfo = thisType.GetField(pair.Key);

				if (fieldInfo != null)
				{
					object value = pair.Value;
					if (fieldInfo.FieldType != value.GetType())
						value = Convert.ChangeType(value, fieldInfo.FieldType);
					fieldInfo.SetValue(this, value);
				}
				else
				{
					this.setProperty(pair.Key, pair.Value);
				}
			}
		}

		foreach (Widget child in getChildren())
		{
			if (widgetStateData.childData.ContainsKey(child.id))
			{
				child.applyState(widgetStateData.childData[child.id]);
			}
		}

		postApplyState();
	}

    /// <summary>
    /// Backup function for getting/setting properties. Used mostly to work with objects 
    /// that don't have real access to all of their variables that we might want to save.
    /// </summary>
    /// <param name="propertyID">Name of the property</param>
    /// <param name="propertyValue">New value of the property</param>
	public virtual void setProperty(string propertyID, object propertyValue)
	{
		// Location parts are edited in place through the shared Point2D, so recalcPosition must be
		// called here by hand.
		if (propertyID == "locationx")
		{
			this.location.x = GCTools.stringToFloat(propertyValue.ToString());
			this.recalcPosition();
		}

		if (propertyID == "locationy")
		{
			this.location.y = GCTools.stringToFloat(propertyValue.ToString());
			this.recalcPosition();
		}
	}

	/// <summary>
	/// Returns a boxed float for the two location keys and null for any other name, which callers
	/// read as not accessible.
	/// </summary>
	public virtual object getProperty(string propertyID)
	{
		if (propertyID == "locationx")
		{
			return this.location.x;
		}

		if (propertyID == "locationy")
		{
			return this.location.y;
		}

		return null;
	}

	/// <summary>
	/// Names must match a public property, a public field or a getProperty key; visible,
	/// ActiveEnabled and alpha resolve as properties, locationx and locationy through getProperty.
	/// </summary>
	protected virtual List<string> getSaveDataProperties()
	{
		List<string> properties = new List<string>();
		properties.Add("visible");
		properties.Add("ActiveEnabled");
		properties.Add("alpha");
		properties.Add("locationx");
		properties.Add("locationy");

		return properties;
	}

	public void createRenderer () {

		// A MeshRenderer is added only together with a new MeshFilter.
		if(gameObject.GetComponent(typeof(MeshFilter)) == null)
		{
			filter = gameObject.AddComponent(typeof(MeshFilter)) as MeshFilter;
			gameObject.AddComponent<MeshRenderer>();
		}
	}
	
	protected virtual void initMaterial()
    {

    }

	public void setMaterial(Material material)
	{
	}

	public void setTexture(Texture2D newTexture)
	{
		if (this.graphic != null && this.graphic is UITexture)
		{
			(this.graphic as UITexture).mainTexture = newTexture;			
		}
	}

	/// <summary>
	/// Keeps spriteID in step so isPointWithinMap reads the new sprite's rect; non-sprite graphics
	/// are left unchanged.
	/// </summary>
	public void setSprite(string newSpriteID)
	{
		if (this.graphic != null)
		{
			if (this.graphic is UISprite)
			{
				UISprite sprite = this.graphic as UISprite;
				sprite.spriteName = newSpriteID;
				spriteID = newSpriteID;
			}
		}
	}

	public Material getMaterial()
    {
		return this.material;
	}

	internal Widget getParent()
    {
		return this.parent;
	}

	/// <summary>
	/// Recursive hook; the base version only forwards to the children.
	/// </summary>
	public virtual void cleanup()
	{
		foreach(Widget child in children)
		{
			child.cleanup();
		}
	}
}
