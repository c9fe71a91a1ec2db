// Stand-in for the Unity player: the prefabs the game loads by name from Resources (particles,
// sparkles, prefab-hosted puzzles), built as the Unity prefabs held them.
using System.Linq;
using UnityEngine;

public static class Prefabs
{
	public static void Register()
	{
		EngineHost.RegisterPrefab("PreFabs/HintTrail", () => Particle("HintTrail").AddComponent<HideHintParticle>().gameObject);
		EngineHost.RegisterPrefab("TargetSparkle", () => Particle("TargetSparkle"));
		EngineHost.RegisterPrefab("particles/Emphasised_Particle", () => Particle("Emphasised_Particle"));
		EngineHost.RegisterPrefab("particles/Dust", () => Particle("Dust"));
		EngineHost.RegisterPrefab("data/atlases/workshop", () => Atlas("workshop", "dial_0 dial_1 dial_2 hatch candle ghost moth lamp_off lamp_on film_0 film_1 film_2 sign letter music_box key_hole"));
		EngineHost.RegisterPrefab("PreFabs/SwingingSign", SwingingSign);
		EngineHost.RegisterPrefab("data/atlases/puzzles", () => Atlas("puzzles", "dial:100x100 hand:120x120 hour:60x60 turntable:200x200 peg:100x100 cup:100x100 cup_held:100x100 cup_placed:100x100 vase:100x100"
			+ " fuse:80x80 fuse_peg:80x80 gear:120x120 gear_peg:120x120 sun:100x100 moon:100x100 lock_peg:100x100 light_off:50x50 light_red:50x50 light_amber:50x50 light_green:50x50"
			+ " clamp:60x60 clamp_open:60x60 clamp_peg:60x60 wire:100x10 piece_a:100x100 piece_b:100x100 piece_c:100x100 lever:60x60 shadow:60x60 bolt:60x60"));
		EngineHost.RegisterPrefab("data/atlases/puzzles2", () => Atlas("puzzles2", "arrow_left:80x80 arrow_right:80x80 gem_slot:100x100 gem_red:100x100 gem_green:100x100 gem_blue:100x100"
			+ " jb_0:100x100 jb_1:100x100 jb_2:100x100 jb_3:100x100 valve:100x100 needle:60x60 pen:40x40 trail_point:60x60 quad:100x100 quad_reset:100x60"));
		EngineHost.RegisterPrefab("PreFabs/Rotor", Rotor);
		EngineHost.RegisterPrefab("PreFabs/TrailLine", () => new GameObject("TrailLine"));
		EngineHost.RegisterPrefab("data/atlases/contraptions", () => Atlas("contraptions", "rat_0 rat_1 maze_arrow switch_off switch_on exit gate sym_sun sym_moon sym_star quad tray turn key keyhole crate crate_red wall lever_up lever_down"));
		EngineHost.RegisterPrefab("PreFabs/RatMaze", RatMaze);
		EngineHost.RegisterPrefab("PreFabs/Vault", Vault);
		EngineHost.RegisterPrefab("PreFabs/Circuit", Circuit);
		EngineHost.RegisterPrefab("PreFabs/ShapeDoor", ShapeDoor);
		EngineHost.RegisterPrefab("PreFabs/Crates", Crates);
		EngineHost.RegisterPrefab("PreFabs/Switchboard", Switchboard);
		foreach (string p in new[] { "PreFabs/CollectionParticle/CollectionParticle_Prefab", "particles/ComboCollectionEffect", "Particles/BombEffect", "particles/Radar/RadarPing_Small_Prefab" })
			EngineHost.RegisterPrefab(p, () => Particle(p.Substring(p.LastIndexOf('/') + 1)));
	}

	/// <summary>A scene atlas: the sprites the scene's widgets name.</summary>
	static GameObject Atlas(string name, string sprites)
	{
		UIAtlas atlas = new GameObject(name).AddComponent<UIAtlas>();
		// The texture is a blank 2x2 one, so the sprites show no image. In an NGUI atlas, the
		// texture holds the packed sprite pixels.
		atlas.spriteMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
		atlas.spriteMaterial.mainTexture = new Texture2D(2, 2);
		foreach (string s in sprites.Split(' '))
		{
			string[] p = s.Split(':', 'x'); // "name" or "name:WxH", the sprite's pixel size (MakePixelPerfect gives it to the widget)
			// A sprite listed without a size keeps an empty outer rectangle. In an NGUI atlas,
			// outer marks the sprite's area in the atlas texture.
			atlas.spriteList.Add(p.Length < 3 ? new UIAtlas.Sprite { name = s } : new UIAtlas.Sprite { name = p[0], outer = new Rect(0, 0, int.Parse(p[1]), int.Parse(p[2])) });
		}
		return atlas.gameObject;
	}

	/// <summary>A hanging sign whose "swing" clip drops its board by 50 pixels.</summary>
	static GameObject SwingingSign()
	{
		GameObject go = new GameObject("SwingingSign");
		GameObject board = new GameObject("board");
		board.transform.parent = go.transform;
		UISprite sprite = board.AddComponent<UISprite>();
		sprite.atlas = ((GameObject)Resources.Load("data/atlases/workshop")).GetComponent<UIAtlas>();
		sprite.spriteName = "sign";
		board.transform.localScale = new Vector3(100, 60, 1);
		AnimationClip clip = new AnimationClip { name = "swing" };
		clip.SetCurve("board", typeof(Transform), "localPosition.y", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, -50)));
		go.AddComponent<Animation>().clip = clip;
		return go;
	}

	/// <summary>A turning drum: a mesh that click-to-rotate arrows turn.</summary>
	static GameObject Rotor()
	{
		GameObject go = new GameObject("Rotor");
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Unlit/Texture"));
		return go;
	}

	// The prefab-hosted puzzles: Default-layer objects at world points (root at the origin, one world unit a screen pixel).
	static GameObject Node(GameObject parent, string name, float x, float y)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.position = new Vector3(x, y, 0);
		return go;
	}

	/// <summary>A sprite of the contraptions atlas, w x h, on its own child so the node keeps a unit scale.</summary>
	static UISprite Sprite(GameObject go, string sprite, float w, float h)
	{
		UISprite s = Node(go, sprite, go.transform.position.x, go.transform.position.y).AddComponent<UISprite>();
		s.atlas = ((GameObject)Resources.Load("data/atlases/contraptions")).GetComponent<UIAtlas>();
		s.spriteName = sprite;
		s.transform.localScale = new Vector3(w, h, 1);
		return s;
	}

	/// <summary>A button: sprite, collider and UIButton, optionally sending method to target on click.</summary>
	static GameObject Press(GameObject parent, string name, float x, float y, string sprite, float size, GameObject target = null, string method = null)
	{
		GameObject go = Node(parent, name, x, y);
		Sprite(go, sprite, size, size);
		go.AddComponent<BoxCollider>().size = new Vector3(size, size, 1);
		go.AddComponent<UIButton>();
		if (method != null) Kit.Message(go, target, method);
		return go;
	}

	static RatMazeControlPoint Point(GameObject root, string name, float x, float y) => Node(root, name, x, y).AddComponent<RatMazeControlPoint>();
	static RatMazeTargetControlPoint[] Ways(params object[] w) =>
		Enumerable.Range(0, w.Length / 2).Select(i => new RatMazeTargetControlPoint { Direction = (RatMazeDirection)w[2 * i], ControlPoint = (RatMazeControlPoint)w[2 * i + 1] }).ToArray();

	/// <summary>Rat maze: start P0, a switch down at P4 that opens the gate at P2, the exit right of the gate at P3.</summary>
	static GameObject RatMaze()
	{
		GameObject root = new GameObject("RatMaze");
		RatMazeControlPoint p0 = Point(root, "P0", -560, 200), p1 = Point(root, "P1", -420, 200), p2 = Point(root, "P2", -420, 60), p3 = Point(root, "P3", -280, 60), p4 = Point(root, "P4", -560, 60);
		p0.closedTargets = Ways(RatMazeDirection.RIGHT, p1, RatMazeDirection.DOWN, p4);
		p1.closedTargets = Ways(RatMazeDirection.LEFT, p0, RatMazeDirection.DOWN, p2);
		p4.closedTargets = Ways(RatMazeDirection.UP, p0);
		p3.closedTargets = Ways(RatMazeDirection.LEFT, p2);
		p2.IsGate = true;
		p2.closedTargets = Ways(RatMazeDirection.UP, p1);
		p2.openTargets = Ways(RatMazeDirection.UP, p1, RatMazeDirection.RIGHT, p3);
		p2.GateObject = Node(root, "Gate", -350, 60);
		Sprite(p2.GateObject, "gate", 10, 60);
		TweenRotation swing = p2.GateObject.AddComponent<TweenRotation>();
		swing.to = new Vector3(0, 0, 90);
		swing.enabled = false;
		foreach (var (name, at, cp, script) in new[] { ("Switch", p4, p2, ""), ("MazeExit", p3, null, "maze_won") })
		{
			GameObject b = Node(root, name, at.transform.position.x, at.transform.position.y);
			b.transform.localScale = new Vector3(20, 20, 1);
			b.AddComponent<UISprite>().spriteName = script != "" ? "exit" : "switch_off";
			b.AddComponent<BoxCollider>().isTrigger = true;
			RatMazeButton button = b.AddComponent<RatMazeButton>();
			button.ControlPoint = cp;
			button.OffSprite = "switch_off";
			button.OnSprite = "switch_on";
			button.OnTriggerSounds = new AudioClip[0];
			button.EndScript = script;
		}
		GameObject ratObj = Node(root, "Rat", -560, 200);
		ratObj.AddComponent<BoxCollider>().size = new Vector3(40, 40, 1);
		ratObj.AddComponent<Rigidbody>().isKinematic = true;
		RatMazeRat rat = ratObj.AddComponent<RatMazeRat>();
		rat.TargetControlPoint = p0;
		rat.MoveSpeed = 280;
		Sprite(ratObj, "rat_0", 40, 40).gameObject.AddComponent<UISpriteAnimation>().namePrefix = "rat_";
		rat.UpArrowButton = Press(ratObj, "RatUp", -560, 260, "maze_arrow", 30, ratObj, "UpArrowClicked").GetComponent<UIButton>();
		rat.DownArrowButton = Press(ratObj, "RatDown", -560, 140, "maze_arrow", 30, ratObj, "DownArrowClicked").GetComponent<UIButton>();
		rat.LeftArrowButton = Press(ratObj, "RatLeft", -620, 200, "maze_arrow", 30, ratObj, "LeftArrowClicked").GetComponent<UIButton>();
		rat.RightArrowButton = Press(ratObj, "RatRight", -500, 200, "maze_arrow", 30, ratObj, "RightArrowClicked").GetComponent<UIButton>();
		return root;
	}

	/// <summary>Vault: three symbol slots, the third locked on its answer; clicking a slot fans out its three symbols.</summary>
	static GameObject Vault()
	{
		GameObject root = new GameObject("Vault");
		root.AddComponent<UIPanel>();
		root.AddComponent<VaultPuzzle>().ScriptID = "vault_open";
		string[] symbols = { "sym_sun", "sym_moon", "sym_star" };
		for (int i = 0; i < 3; i++)
		{
			GameObject q = Press(root, "Slot" + (i + 1), -140 + 120 * i, 200, "quad", 100);
			VaultQuadButton quad = q.AddComponent<VaultQuadButton>();
			quad.SolutionSpriteName = symbols[(i + 1) % 3];
			quad.IsLocked = i == 2;
			quad.SelectionSprite = Sprite(q, i == 2 ? quad.SolutionSpriteName : "sym_sun", 60, 60);
			quad.SelectionSprite.depth = 2;
			for (int j = 0; j < 3; j++)
			{
				GameObject c = Press(q, "Slot" + (i + 1) + "_" + symbols[j].Substring(4), -140 + 120 * i, 110 - 70 * j, symbols[j], 60);
				VaultSelectionButton choice = c.AddComponent<VaultSelectionButton>();
				choice.mainButton = quad;
				choice.selectionSprite = c.GetComponentInChildren<UISprite>();
			}
		}
		return root;
	}

	/// <summary>Circuit tower: three trays turned about their vertical axis, the third unpowered (off) until a script turns it on.</summary>
	static GameObject Circuit()
	{
		GameObject root = new GameObject("Circuit");
		CircuitPuzzle circuit = Node(root, "CircuitPuzzleGameObject", 350, 110).AddComponent<CircuitPuzzle>();
		circuit.winScript = "circuit_closed";
		circuit.CompleteEffectPrefab = (GameObject)Resources.Load("particles/Dust");
		circuit.towerTrays = new GameObject[3];
		circuit.buttons = new UIButton[3];
		float[] start = { 270, 0, 270 };
		for (int i = 0; i < 3; i++)
		{
			GameObject tray = circuit.towerTrays[i] = Node(circuit.gameObject, "Tray" + i, 300, 200 - 90 * i);
			Sprite(tray, "tray", 120, 40);
			tray.transform.localRotation = Quaternion.Euler(0, start[i], 0);
			GameObject turn = Press(circuit.gameObject, "Turn" + i, 420, 200 - 90 * i, "turn", 40);
			RotateButton rotate = turn.AddComponent<RotateButton>();
			rotate.rotationAmount = new Vector3(0, 90, 0);
			rotate.target = tray;
			rotate.duration = 0.3f;
			rotate.puzzle = circuit;
			(circuit.buttons[i] = turn.GetComponent<UIButton>()).isEnabled = false;
		}
		circuit.towerTrays[2].SetActive(false);
		return root;
	}

	/// <summary>Shape door: a key turned half a turn off upright; the keyhole shows behind it once it is upright again, and the key is dragged and dropped into it.</summary>
	static GameObject ShapeDoor()
	{
		GameObject root = Node(null, "ShapeDoor", -450, -200);
		ShapeDoorPuzzle door = root.AddComponent<ShapeDoorPuzzle>();
		door.Key = Node(root, "Key", -450, -200);
		Sprite(door.Key, "key", 40, 100).depth = 1;
		door.Key.AddComponent<BoxCollider>().size = new Vector3(40, 100, 1);
		door.Key.AddComponent<UIDragDropItem>();
		door.Target = Node(root, "KeyHole", -450, -200);
		Sprite(door.Target, "keyhole", 60, 120);
		door.Target.AddComponent<BoxCollider>().size = new Vector3(60, 120, 1);
		door.Target.AddComponent<UIDragDropContainer>();
		door.YRotation = 180;
		door.completeScript = "door_open";
		RotateButton rotate = Press(root, "KeyTurn", -340, -200, "turn", 40).AddComponent<RotateButton>();
		rotate.rotationAmount = new Vector3(0, 90, 0);
		rotate.target = door.Key;
		rotate.duration = 0.3f;
		return root;
	}

	/// <summary>Sliding crates, seen by their own tilted camera on layer 27: the red crate slides right to the exit once the crate above its row is pushed up.</summary>
	static GameObject Crates()
	{
		GameObject root = new GameObject("Crates");
		Camera cam = Node(root, "Crate Camera", 0, -150).AddComponent<Camera>();
		cam.transform.position = new Vector3(0, -150, -100);
		cam.transform.rotation = Quaternion.Euler(345, 0, 0);
		cam.orthographic = true;
		cam.orthographicSize = 500;
		cam.farClipPlane = 1000;
		cam.depth = 2;
		cam.cullingMask = 1 << 27;
		cam.clearFlags = CameraClearFlags.Nothing;
		cam.gameObject.AddComponent<UICamera>().eventReceiverMask = 1 << 27;
		foreach (var (name, x, y, sprite, kind) in new[] { ("WallLeft", -250f, -500f, "wall", 'w'), ("WallTop", 50f, -300f, "wall", 'w'), ("WallBottom", 50f, -700f, "wall", 'w'),
			("CrateExit", 250f, -500f, "exit", 'e'), ("RedCrate", -100f, -500f, "crate_red", 'r'), ("Crate", 50f, -500f, "crate", 'c') })
		{
			GameObject go = Node(root, name, x, y);
			go.layer = 27;
			go.transform.localScale = new Vector3(100, 100, 1);
			go.AddComponent<UISprite>().spriteName = sprite;
			go.AddComponent<BoxCollider>().isTrigger = kind == 'e';
			SlidingCollisionItems item = go.AddComponent<SlidingCollisionItems>();
			item.isWall = kind == 'w';
			item.isExit = kind == 'e';
			item.isSpecial = kind == 'r';
			item.mySlidingDirection = kind == 'c' ? SlidingCollisionItems.SlideDir.VERT : SlidingCollisionItems.SlideDir.HORI;
			item.script = "crates_done";
		}
		return root;
	}

	/// <summary>Switchboard: four levers, each flipping its neighbours too; all down is the answer.</summary>
	static GameObject Switchboard()
	{
		GameObject root = new GameObject("Switchboard");
		TweenAlpha dim = root.AddComponent<TweenAlpha>();
		dim.to = 0.5f;
		dim.enabled = false;
		GameObject panel = Node(root, "Levers", 0, 0);
		LinkedButton[] levers = new LinkedButton[4];
		for (int i = 0; i < 4; i++)
		{
			GameObject go = Press(panel, "Lever" + i, 260 + 70 * i, -200, "lever_up", 50);
			Kit.Message(go, go, "Clicked");
			levers[i] = go.AddComponent<LinkedButton>();
			levers[i].sprite = go.GetComponentInChildren<UISprite>();
			levers[i].up = "lever_up";
			levers[i].down = "lever_down";
			levers[i].initial_state = i == 1 || i == 2;
			levers[i].victoryScript = "switches_set";
		}
		for (int i = 0; i < 4; i++) levers[i].links = levers.Where((l, j) => j == i - 1 || j == i + 1).ToArray();
		return root;
	}

	/// <summary>A legacy particle object: emitter, animator and renderer with a tinted material.</summary>
	static GameObject Particle(string name)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<EllipsoidParticleEmitter>();
		go.AddComponent<ParticleAnimator>();
		Material m = new Material(Shader.Find("Particles/Additive"));
		m.SetColor("_TintColor", new Color(1, 1, 1, 0.5f));
		go.AddComponent<ParticleRenderer>().sharedMaterial = m;
		return go;
	}
}
