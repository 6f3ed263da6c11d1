// The engine's part: builds each scene's objects in code, as the engine would load them from the
// scene files, with blank placeholders for art, sound, skins and video.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// Each scene is a method registered under its name. It creates that scene's objects in code
	/// and fills the scripts' public fields with placeholder assets: blank clips, textures, skins
	/// and materials.
	/// </summary>
	public static class Scenes
	{
		/// <summary>The folder of the sample data the scenes bundle (tables, artwork).</summary>
		public static string data = Path.Combine(AppContext.BaseDirectory, "data");
		/// <summary>The store build's intro (StoreIntro), unpaid (lite), instead of the full build's (PlayIntroSound).</summary>
		public static bool store;

		/// <summary>
		/// Program.Start calls this after Player.Reset. The host's first argument must match one of
		/// these names.
		/// </summary>
		public static void Register()
		{
			Player.RegisterScene("Splash", Splash);
			Player.RegisterScene("Settings", Settings);
			Player.RegisterScene("Game", Game);
			Player.RegisterScene("About", About);
			Player.RegisterScene("Editor", Editor);
		}

		// ---- placeholders ----
		public static GameObject Make(string name, Transform parent, params Type[] components)
		{
			// The components are added when the object is created. A null parent leaves the object
			// at the scene root.
			GameObject go = new GameObject(name, components);
			if (parent != null) go.transform.parent = parent;
			return go;
		}
		/// <summary>
		/// Makes a visible placeholder: a MeshFilter holding a unit quad named after the object, a
		/// MeshRenderer, and then the extra components in the order given.
		/// </summary>
		public static GameObject Shape(string name, Transform parent, params Type[] more)
		{
			GameObject go = Make(name, parent, typeof(MeshFilter), typeof(MeshRenderer));
			go.GetComponent<MeshFilter>().sharedMesh = Quad(name);
			foreach (Type t in more) go.AddComponent(t);
			return go;
		}
		static Mesh Quad(string name)
		{
			// The quad is a 1 by 1 square lying flat in the XZ plane and centred on the origin.
			// Its triangles 0-1-2 and 0-2-3 share the diagonal from corner 0 to corner 2, and the
			// uv puts each corner at a texture corner.
			Mesh m = new Mesh { name = name };
			m.vertices = new[] { new Vector3(-0.5f, 0, -0.5f), new Vector3(-0.5f, 0, 0.5f), new Vector3(0.5f, 0, 0.5f), new Vector3(0.5f, 0, -0.5f) };
			m.uv = new[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };
			m.triangles = new[] { 0, 1, 2, 0, 2, 3 };
			// Normals are computed last because RecalculateNormals works from the triangles just
			// set.
			m.RecalculateNormals();
			return m;
		}
		/// <summary>
		/// Each placeholder clip lasts one second unless a caller changes its length, as Splash
		/// does for the intro.
		/// </summary>
		public static AudioClip Sound(string name) { return new AudioClip { name = name, length = 1f }; }
		public static Texture2D Image(string name, int w, int h) { return new Texture2D(w, h) { name = name }; }
		/// <summary>
		/// Makes count materials named name plus index; for example, Materials("set", 5) gives set0
		/// through set4.
		/// </summary>
		public static Material[] Materials(string name, int count) { return Enumerable.Range(0, count).Select(i => new Material { name = name + i }).ToArray(); }
		static GUISkin Skin() { return new GUISkin(); }
		static TextAsset[] Assets(string folder, string pattern)
		{
			// Loads every file in data/folder that matches pattern as a TextAsset named by its
			// file name without extension. Sorting by path fixes the order whatever order the file
			// system returns. Directory.GetFiles throws if the folder does not exist.
			return Directory.GetFiles(Path.Combine(data, folder), pattern).OrderBy(f => f)
				.Select(f => new TextAsset(Path.GetFileNameWithoutExtension(f), File.ReadAllBytes(f))).ToArray();
		}

		// ---- scenes ----
		static void Splash()
		{
			// The Intro object carries the intro sound and the Splash script, which gets the
			// artworks, thumbnails and table files. It also carries one of two intro scripts,
			// chosen by store.
			GameObject intro = Make("Intro", null, typeof(AudioSource));
			// The clip is stretched to 3 seconds, the same as the video's duration below.
			intro.GetComponent<AudioSource>().clip = Sound("intro"); intro.GetComponent<AudioSource>().clip.length = 3f;
			Splash splash = intro.AddComponent<Splash>();
			splash.artworks = Assets("artwork", "AW*.png");
			splash.thumbnails = Assets("artwork", "TN*.png");
			splash.tables = Assets("tables", "*.pbt");
			MovieTexture video = new MovieTexture { name = "intro video", duration = 3f };
			// The store build gets StoreIntro in its lite form. Otherwise PlayIntroSound gets the
			// same video plus a blank skin and text style.
			if (store)
			{
				StoreIntro b = intro.AddComponent<StoreIntro>();
				b.MyVideoTexture = video;
				b.lite = true;
			}
			else
			{
				PlayIntroSound p = intro.AddComponent<PlayIntroSound>();
				p.MyVideoTexture = video;
				p.skinrest = Skin();
				p.CustomText = new GUIStyle();
			}
			GameObject music = Make("Music", null, typeof(AudioSource), typeof(MusicPlayer));
			music.GetComponent<AudioSource>().clip = Sound("no song");
		}

		static void Settings()
		{
			// The settings scene is a single Menu object holding the table downloader and the
			// settings GUI. Every skin is a blank GUISkin, and every image is a blank texture of
			// the given size.
			GameObject menu = Make("Menu", null, typeof(TableDownloader));
			menu.GetComponent<TableDownloader>().noDecalImg = Image("no decal", 64, 128);
			GUISettingss s = menu.AddComponent<GUISettingss>();
			s.skintop = Skin(); s.skinmiddle = Skin(); s.skinbottom = Skin(); s.skinrest = Skin(); s.skinleft = Skin();
			s.skincenter = Skin(); s.skinright = Skin(); s.skinImage = Skin(); s.skinArrowLeft = Skin(); s.skinArrowRight = Skin(); s.emptySkin = Skin();
			s.loadingImage = Image("loading", 200, 150);
			s.checkedImage = Image("completed", 20, 20);
			s.emptystar = Image("empty star", 32, 32); s.halfstar = Image("half star", 32, 32); s.fullstar = Image("full star", 32, 32);
			// The five star slots are left null. Only the empty, half and full star images above
			// are filled.
			s.stars = new Texture2D[5];
		}

		static void About()
		{
			Make("About", null, typeof(GUIAbout));
		}

		static void Editor()
		{
			// The editor scene is built as follows: an asset root with one prefab for each
			// element, the table and its decal, the percentage lights, a camera, and the 288 floor
			// tiles.
			GameObject gui = Make("GUIEditor", null, typeof(TableDownloader), typeof(GUIEditor));
			gui.GetComponent<TableDownloader>().noDecalImg = Image("no decal", 64, 128);
			GUIEditor editor = gui.GetComponent<GUIEditor>();
			editor.sets = Materials("set", 5);
			Transform assets = Player.MakeAsset(Make("Prefabs", null)).transform;
			// One prefab is made for each entry of elements, in order, so objectsIntances[i] is
			// what elements[i] builds.
			editor.objectsIntances = elements.Select(make => make(assets)).ToArray();
			editor.tableImage = new TextAsset("table", File.ReadAllBytes(Path.Combine(data, "images", "table.png")));
			// Table must run here, before the tile loop, because it sets the static floorTile that
			// the loop clones. The decal is reached by the path Table builds under its root.
			editor.decalControl = Table(assets).transform.Find("Table_New/Table Decal").GetComponent<DecalControl>();
			Lights();
			GameObject target = Make("Camera Target", null);
			GameObject cam = Make("Main Camera", null, typeof(Camera), typeof(EditorCamera));
			// The MainCamera tag makes this Camera.main, which the host's mouse command uses to
			// turn an object's position into screen coordinates.
			cam.tag = "MainCamera";
			EditorCamera editorCamera = cam.GetComponent<EditorCamera>();
			editorCamera.target = target.transform; editorCamera.constDegrees = 40; editorCamera.camSpeed = 1;
			// The floor tiles, laid as the game lays them.
			for (int i = -11; i <= 11; i += 2)
				for (int j = -23; j <= 23; j += 2)
				{
					// The loops give 12 columns (i = -11 to 11 in steps of 2) and 24 rows (j = -23
					// to 23), so 288 tiles, each 2 units apart at its cell centre.
					GameObject tile = (GameObject)UnityEngine.Object.Instantiate(floorTile, new Vector3(i, 0, j), Quaternion.identity);
					// Floor is the empty child that Table creates under the Table root, found here
					// by its path.
					tile.transform.parent = GameObject.Find("Table/Floor").transform;
					// Tiles are numbered column * 24 + row. For example, i = -11, j = -23 gives 0,
					// and i = 11, j = 23 gives 24 * 11 + 23 = 287.
					tile.name = "Floor_01-" + (24 * ((i + 11) / 2) + (j + 23) / 2);
				}
		}

		// ---- the game ----
		/// <summary>Element prefabs by the index a table file names (objectsIntances).</summary>
		public static Func<Transform, GameObject>[] elements =
		{
			Bumper, Block, Door, LightPiece, Ramp, Roller, Saucer1, Saucer2, Seesaw, Slingshot, Spinner,
			Target1, Target2, Target3, Teleport, Vortex, PipeVortexPiece, Whirlwind, Pusher, Wall,
			Wall01, Pipe,
		};

		// An element: a root with ObstacleControl and its selection cube, and a body "Obstacle".
		static GameObject Element(string name, Transform assets, out GameObject body, params Type[] bodyComponents)
		{
			// The element root is tagged PinballElement and holds the box collider. Its children
			// are CubeSelect and Obstacle, and the body components go on Obstacle.
			GameObject e = Make(name, assets, typeof(BoxCollider));
			e.tag = "PinballElement";
			Shape("CubeSelect", e.transform);
			body = Shape("Obstacle", e.transform, bodyComponents);
			// A box is added only when no body component is a collider. Block gets one; Vortex,
			// which passes a SphereCollider, does not.
			if (body.GetComponent<Collider>() == null) body.AddComponent<BoxCollider>();
			ObstacleControl o = e.AddComponent<ObstacleControl>();
			// ObstacleControl gets only the body's renderer, not the CubeSelect cube's.
			o.renderers = new[] { body.renderer };
			return e;
		}

		static GameObject Bumper(Transform assets)
		{
			GameObject body, e = Element("Bumper", assets, out body, typeof(AudioSource), typeof(BumperControl));
			BumperControl b = body.GetComponent<BumperControl>();
			b.mySound = Sound("bumper");
			// The bumper's light is a child of the body, so it follows the body.
			b.myLight = Make("Light", body.transform, typeof(Light)).GetComponent<Light>();
			return e;
		}
		static GameObject Block(Transform assets) { GameObject body; return Element("Block", assets, out body); }
		static GameObject Door(Transform assets) { GameObject body; return Element("Door", assets, out body, typeof(Rigidbody), typeof(DoorControl)); }
		static GameObject LightPiece(Transform assets)
		{
			GameObject body, e = Element("Light", assets, out body, typeof(AudioSource), typeof(LightControl));
			// The light's body collider is a trigger, so the ball passes through it.
			body.GetComponent<Collider>().isTrigger = true;
			LightControl l = body.GetComponent<LightControl>();
			l.mySound = Sound("light"); l.textLightOn = Image("light on", 8, 8); l.textLightOff = Image("light off", 8, 8);
			return e;
		}
		static GameObject Ramp(Transform assets)
		{
			GameObject body, e = Element("Ramp", assets, out body, typeof(RampControl));
			body.GetComponent<RampControl>().mainMaterials = Materials("ramp", 5);
			body.GetComponent<RampControl>().transMaterials = Materials("ramp glass", 5);
			// The ramp's entry is a trigger box as a child of the body, carrying RampCol.
			Make("Entry", body.transform, typeof(BoxCollider), typeof(RampCol)).GetComponent<Collider>().isTrigger = true;
			return e;
		}
		static GameObject Roller(Transform assets)
		{
			GameObject body, e = Element("Roller", assets, out body);
			// The rollers sit on their own child with a box collider. The two roller shapes under
			// it are handed to RollerControl as transforms.
			RollerControl r = Make("Rollers", body.transform, typeof(BoxCollider), typeof(RollerControl)).GetComponent<RollerControl>();
			r.roller1 = Shape("Roller 1", r.transform).transform;
			r.roller2 = Shape("Roller 2", r.transform).transform;
			return e;
		}
		static GameObject Saucer1(Transform assets) { GameObject body; return Element("Saucer_01", assets, out body, typeof(Saucer1Control)); }
		// Two saucers: a ball in the first launches the reserve ball held in the second.
		static GameObject Saucer2(Transform assets)
		{
			GameObject body, e = Element("Saucer_02", assets, out body);
			// Both saucers carry the same set of components. Only the first one is linked, through
			// child, to the other.
			Saucer2Control first = Shape("Saucer A", body.transform, typeof(SphereCollider), typeof(Rigidbody), typeof(AudioSource), typeof(Saucer2Control)).GetComponent<Saucer2Control>();
			Saucer2Control second = Shape("Saucer B", body.transform, typeof(SphereCollider), typeof(Rigidbody), typeof(AudioSource), typeof(Saucer2Control)).GetComponent<Saucer2Control>();
			// The second saucer sits 2 units to the side of the first, in the body's local x.
			second.transform.localPosition = new Vector3(2, 0, 0);
			first.child = second;
			foreach (Saucer2Control s in new[] { first, second }) { s.enterSound = Sound("saucer in"); s.exitSound = Sound("saucer out"); }
			// The reserve ball is placed inside the second saucer and tagged SupBall, unlike the
			// play ball tagged Ball in Game.
			Ball("Ball", second.transform).tag = "SupBall";
			return e;
		}
		/// <summary>
		/// SesawControl is used here under that name.
		/// </summary>
		static GameObject Seesaw(Transform assets) { GameObject body; return Element("Seesaw", assets, out body, typeof(Rigidbody), typeof(SesawControl)); }
		static GameObject Slingshot(Transform assets)
		{
			GameObject body, e = Element("Slingshot", assets, out body, typeof(AudioSource), typeof(SlingshotControl));
			// The sub-obstacle is a plain shape with no script of its own.
			Shape("SubObstacle", body.transform);
			body.GetComponent<SlingshotControl>().mySound = Sound("slingshot");
			body.GetComponent<SlingshotControl>().secondSound = Sound("slingshot back");
			return e;
		}
		static GameObject Spinner(Transform assets) { GameObject body; return Element("Spinner", assets, out body, typeof(Rigidbody), typeof(SpinnerControl)); }
		static GameObject Target1(Transform assets)
		{
			GameObject body, e = Element("Target_01", assets, out body, typeof(AudioSource), typeof(Target1Control));
			body.GetComponent<Target1Control>().exitSound = Sound("target out");
			return e;
		}
		static GameObject Target2(Transform assets)
		{
			GameObject body, e = Element("Target_02", assets, out body);
			Target2Control t = Shape("SubObstacle", body.transform, typeof(BoxCollider), typeof(AudioSource), typeof(Target2Control)).GetComponent<Target2Control>();
			// The sub-obstacle's height limits are 1 and 1.2. Its collider is its own transform,
			// and each collider array holds two entries.
			t.yLimits = new[] { 1f, 1.2f }; t.downSound = Sound("target down"); t.upSound = Sound("target up");
			t.myCollider = t.transform;
			t.colPos = new[] { Vector3.zero, Vector3.zero }; t.colRot = new[] { Vector3.zero, Vector3.zero }; t.colSca = new[] { Vector3.one, Vector3.one };
			return e;
		}
		static GameObject Target3(Transform assets)
		{
			GameObject body, e = Element("Target_03", assets, out body);
			Target3Control t = Shape("SubObstacle", body.transform, typeof(BoxCollider), typeof(Rigidbody), typeof(Target3Control)).GetComponent<Target3Control>();
			// Target3Control's collider is the sub-obstacle's own box, and its position and scale
			// arrays hold two entries each.
			t.myCollider = t.GetComponent<BoxCollider>();
			t.colPos = new[] { Vector3.zero, Vector3.zero }; t.colSca = new[] { Vector3.one, Vector3.one };
			return e;
		}
		// Four compare points P1..P4 at the corners of the piece's square.
		static void ComparePoints(Transform piece, float half)
		{
			Transform points = Make("ComparePoints", piece).transform;
			for (int i = 1; i <= 4; i++)
				Make("P" + i, points, typeof(HoleControl)).transform.localPosition = new Vector3(i % 2 == 0 ? half : -half, 0, i > 2 ? half : -half);
		}

		// A connecting floor pair: the entry and its "Hole_Out" exit, each with a teleport and a vortex.
		static GameObject Teleport(Transform assets)
		{
			// The exit is a child of the entry, 4 units ahead along local z, so moving the entry
			// moves the pair. Only the entry is returned as the prefab.
			GameObject entry = FloorPiece("Teleport", assets), exit = FloorPiece("Hole_Out", entry.transform);
			exit.transform.localPosition = new Vector3(0, 0, 4);
			foreach (GameObject half in new[] { entry, exit })
			{
				TeleportControl t = Make("Teleport", half.transform, typeof(SphereCollider), typeof(AudioSource), typeof(TeleportControl)).GetComponent<TeleportControl>();
				// myAudio is set to the AudioSource on this same object.
				t.myAudio = t.GetComponent<AudioSource>(); t.enterSound = Sound("teleport in"); t.exitSound = Sound("teleport out");
				// This Vortex child is an empty object, unlike the Vortex element with
				// VortexControl.
				Make("Vortex", half.transform);
			}
			return entry;
		}
		static GameObject FloorPiece(string name, Transform parent)
		{
			// A floor piece is built like Element but without a single body. Cap and Obstacle are
			// plain shapes with no colliders added.
			GameObject e = Make(name, parent, typeof(BoxCollider));
			e.tag = "PinballElement";
			Shape("CubeSelect", e.transform);
			Shape("Cap", e.transform);
			Shape("Obstacle", e.transform);
			FloorControl f = e.AddComponent<FloorControl>();
			f.isConnecting = true;
			f.minimumDistance = 2;
			f.properSize = new Vector3(2, 1, 2);
			// An empty array rather than null is given for the renderers.
			f.renderers = new Renderer[0];
			ComparePoints(e.transform, 1);
			return e;
		}

		// A pipe between a connecting floor pair: each half holds a tube end extruded towards the other.
		static GameObject Pipe(Transform assets)
		{
			// The pipe's exit sits 6 units ahead of its entry, 2 more than the teleport's.
			GameObject entry = FloorPiece("Pipe", assets), exit = FloorPiece("Hole_Out", entry.transform);
			exit.transform.localPosition = new Vector3(0, 0, 6);
			// The ring, curves and heights are made once as assets, and both ends share them.
			GameObject ring = Player.MakeAsset(Shape("Ring", null));
			ring.tag = "Ring";
			// The same two section meshes also serve as the saucer and turbine meshes for both
			// ends.
			Mesh[] sections = { Section(), Section() };
			GameObject[] curves = { Player.MakeAsset(Shape("Pipe Curve 0", null)), Player.MakeAsset(Shape("Pipe Curve 1", null)) };
			GameObject[] heights = { Player.MakeAsset(Shape("Pipe Height 0", null)), Player.MakeAsset(Shape("Pipe Height 1", null)) };
			PipeExtrude[] ends = new PipeExtrude[2];
			GameObject[] halves = { entry, exit };
			for (int i = 0; i < 2; i++)
			{
				Transform tube = Make("Tube", halves[i].transform).transform;
				Shape("Pipe_1", tube);
				PipeExtrude end = ends[i] = Make("End", tube, typeof(PipeExtrude)).GetComponent<PipeExtrude>();
				Shape("Ext", end.transform, typeof(MeshCollider));
				end.ring = ring; end.meshes = sections; end.pipeCurves = curves; end.pipeHeights = heights;
				end.saucerMeshes = sections; end.turbineMeshes = sections;
				// entrance and myEntrance are the same Entrance shape on that half.
				end.entrance = end.myEntrance = Shape("Entrance", halves[i].transform);
				end.turbine = Shape("Turbine", halves[i].transform);
				end.myMaterials = Materials("pipe", 6);
			}
			// The ends are linked only after the loop, once both of them exist. Each end points to
			// the other's transform.
			ends[0].contactTube = ends[1].transform;
			ends[1].contactTube = ends[0].transform;
			return entry;
		}

		// A square cross-section for the pipe's extrusion.
		static Mesh Section()
		{
			Mesh m = Quad("section");
			// Keeps the quad's uv and triangles but stands the square upright in the XY plane,
			// facing along z.
			m.vertices = new[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0), new Vector3(0.5f, -0.5f, 0) };
			return m;
		}

		// A wall whose filler (SpacePoints) is built by WallControl in three states.
		static GameObject Wall01(Transform assets)
		{
			GameObject body, e = Element("Wall_01", assets, out body, typeof(AudioSource), typeof(WallSound));
			body.GetComponent<WallSound>().mySound = Sound("wall");
			// The filler sits under the element's root, not under the body.
			GameObject space = Make("SpacePoints", e.transform, typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider), typeof(WallControl));
			WallControl w = space.GetComponent<WallControl>();
			// point makes a named child of SpacePoints at local (x, 0, z).
			Func<string, float, float, Transform> point = (n, x, z) => { Transform t = Make(n, space.transform).transform; t.localPosition = new Vector3(x, 0, z); return t; };
			// The reference points are the two ends at x = ±2. The mesh points add the middle, and
			// the extended set adds E3 at z = 2, out past the wall line.
			w.refPoints = new[] { point("R1", -2, 0.5f), point("R2", 2, 0.5f) };
			w.meshPoints = new[] { point("M1", -2, 0.5f), point("M2", 0, 0.5f), point("M3", 2, 0.5f) };
			w.refPointsExt = new[] { point("E1", -2, 0.5f), point("E2", 2, 0.5f), point("E3", 0, 2) };
			w.meshPointsExt = new[] { point("N1", -2, 0.5f), point("N2", 0, 0.5f), point("N3", 2, 0.5f) };
			w.spaceMaterials = Materials("wall space", 5);
			w.wallHeight = 1; w.offset = 0.5f; w.secOffset = 0.5f;
			// WallControl reuses the body's WallSound rather than having one of its own.
			w.mySound = body.GetComponent<WallSound>();
			return e;
		}
		static GameObject Vortex(Transform assets)
		{
			GameObject body, e = Element("Vortex", assets, out body, typeof(SphereCollider), typeof(VortexControl));
			// The vortex's sphere collider is made a trigger, as is the Pipe_Vortex's below.
			body.GetComponent<Collider>().isTrigger = true;
			return e;
		}
		static GameObject PipeVortexPiece(Transform assets)
		{
			GameObject body, e = Element("Pipe_Vortex", assets, out body, typeof(SphereCollider), typeof(PipeVortex));
			body.GetComponent<Collider>().isTrigger = true;
			// The Pipe_Vortex body is raised 2 units above its root.
			body.transform.localPosition = new Vector3(0, 2, 0);
			return e;
		}
		static GameObject Whirlwind(Transform assets)
		{
			GameObject body, e = Element("Whirlwind", assets, out body, typeof(AudioSource), typeof(WhirlwindControl));
			// The whirlwind sets its clip on the AudioSource directly, since there is no sound
			// field.
			body.GetComponent<AudioSource>().clip = Sound("whirlwind");
			return e;
		}
		static GameObject Pusher(Transform assets)
		{
			// The MeshCollider passed here means Element adds no box to the pusher.
			GameObject body, e = Element("Ball_Pusher", assets, out body, typeof(MeshCollider), typeof(BallPusher));
			body.GetComponent<BallPusher>().expulsionForce = 5;
			return e;
		}
		// A straight wall: the ball's collision with its body plays the wall's sound.
		static GameObject Wall(Transform assets)
		{
			GameObject body, e = Element("S_Wall", assets, out body, typeof(AudioSource), typeof(WallSound));
			body.GetComponent<WallSound>().mySound = Sound("wall");
			return e;
		}

		static GameObject Ball(string name, Transform parent)
		{
			// The caller tags the ball: Ball in Game, and SupBall inside a saucer.
			GameObject ball = Shape(name, parent, typeof(SphereCollider), typeof(Rigidbody), typeof(AudioSource), typeof(BallControl));
			BallControl ballControl = ball.GetComponent<BallControl>();
			ballControl.normalRollSound = Sound("roll"); ballControl.highRollSound = Sound("high roll"); ballControl.lowRollSound = Sound("low roll");
			return ball;
		}

		/// <summary>
		/// Table sets this field each time it runs. Editor's tile loop and Game's floorFiller read
		/// it afterwards.
		/// </summary>
		static GameObject floorTile;

		// The ten lights tagged "Percentage" that show the completion; a table file keeps their places.
		static void Lights()
		{
			for (int i = 0; i < 10; i++)
			{
				GameObject light = Shape("Percentage Light " + i, null, typeof(SphereCollider), typeof(AudioSource), typeof(LightIndicator));
				light.tag = "Percentage";
				// Two rows of five: i = 0 to 4 at z = -2, and i = 5 to 9 at z = 2, with x = -4 + 2
				// * (i % 5). For example, i = 7 gives x = 0, z = 2.
				light.transform.position = new Vector3(-4 + 2 * (i % 5), 0, i < 5 ? -2 : 2);
				light.GetComponent<Collider>().isTrigger = true;
				LightIndicator indicator = light.GetComponent<LightIndicator>();
				indicator.mySound = Sound("indicator"); indicator.textLightOn = Image("indicator on", 8, 8); indicator.textLightOff = Image("indicator off", 8, 8);
			}
		}

		// The table: "Floor", "Obstacles", the body "Table_New/Table" and its decal; and the floor tile prefab.
		static GameObject Table(Transform assets)
		{
			// The Table root is made at the scene root, not under assets. Floor and Obstacles
			// start empty; the tile loop fills Floor, and the host's show command looks for pieces
			// under Obstacles.
			GameObject table = Make("Table", null, typeof(AudioSource), typeof(TableControl));
			Make("Floor", table.transform);
			Make("Obstacles", table.transform);
			GameObject tableNew = Make("Table_New", table.transform);
			GameObject body = Shape("Table", tableNew.transform, typeof(MeshCollider), typeof(AudioSource), typeof(TableSound));
			body.GetComponent<TableSound>().hitSound = Sound("table hit");
			DecalControl decal = Shape("Table Decal", tableNew.transform, typeof(DecalControl)).GetComponent<DecalControl>();
			decal.baseImg = Image("base decal", 512, 1024);
			decal.holes = new[] { Image("hole", 43, 43) };
			TableControl tableControl = table.GetComponent<TableControl>();
			// Only the table body is listed as a selected child.
			tableControl.selectedChildren = new[] { body };
			tableControl.myTextures = Materials("table", 5);
			table.GetComponent<AudioSource>().clip = Sound("nudge");
			floorTile = Shape("Floor_01", assets, typeof(BoxCollider), typeof(TileControl));
			floorTile.GetComponent<TileControl>().myMaterials = Materials("floor", 5);
			// With its centre 0.05 lower, the tile's 0.1 thick box runs from y = -0.1 up to y = 0,
			// so its top sits on the floor plane.
			floorTile.GetComponent<BoxCollider>().size = new Vector3(2, 0.1f, 2);
			floorTile.GetComponent<BoxCollider>().center = new Vector3(0, -0.05f, 0);
			return table;
		}

		static void Game()
		{
			// Prefabs are kept under one asset root: they get no calls and are not found.
			Transform assets = Player.MakeAsset(Make("Prefabs", null)).transform;

			GameObject table = Table(assets);
			GameObject plunger = Shape("Plunger", table.transform, typeof(BoxCollider), typeof(Rigidbody), typeof(ConfigurableJoint), typeof(AudioSource), typeof(PlungerControl));
			// The plunger sits at local (11, 0, -18.3) on the table.
			plunger.transform.localPosition = new Vector3(11, 0, -18.3f);
			PlungerControl plungerControl = plunger.GetComponent<PlungerControl>();
			plungerControl.theSpring = Shape("Spring", plunger.transform).transform;
			plungerControl.myAudio = plunger.GetComponent<AudioSource>();
			plungerControl.myAudio.clip = Sound("plunger pull");
			plungerControl.releaseSound = Sound("plunger release"); plungerControl.compressSound = Sound("plunger compress"); plungerControl.hitSound = Sound("plunger hit");
			foreach (bool left in new[] { true, false })
			{
				GameObject flipper = Shape(left ? "Left Flipper" : "Right Flipper", table.transform, typeof(BoxCollider), typeof(Rigidbody), typeof(AudioSource), typeof(FlipperControl));
				// The flippers sit at x = -3 and 3 at z = -16. The left one is made first.
				flipper.transform.localPosition = new Vector3(left ? -3 : 3, 0, -16);
				FlipperControl f = flipper.GetComponent<FlipperControl>();
				f.isLeftFlipper = left; f.flipperUpSound = Sound("flipper up"); f.flipperDownSound = Sound("flipper down"); f.contactSound = Sound("flipper hit");
			}

			GameObject target = Make("Camera Target", null);
			// The camera has the same target and settings as the editor's but uses GameCamera.
			GameObject cam = Make("Main Camera", null, typeof(Camera), typeof(GameCamera));
			cam.tag = "MainCamera";
			GameCamera gameCamera = cam.GetComponent<GameCamera>();
			gameCamera.target = target.transform; gameCamera.constDegrees = 40; gameCamera.camSpeed = 1;

			Lights();
			GameObject mainLight = Make("Main Light", null, typeof(Light));
			Make("Billboard", null, typeof(Billboard)).GetComponent<Billboard>().loadingText = new GUIStyle();

			// The ball and spare ball are kept under the asset root like the element prefabs and
			// are handed to LevelControl.
			GameObject ball = Ball("Ball", assets);
			ball.tag = "Ball";
			GameObject spare = Shape("Spare Ball", assets, typeof(SphereCollider), typeof(Rigidbody), typeof(LifeBallControl));

			GameObject manager = Make("Manager", null, typeof(AudioSource), typeof(TableDownloader), typeof(LevelControl), typeof(GUIGame), typeof(TrialControl));
			manager.GetComponent<TableDownloader>().noDecalImg = Image("no decal", 64, 128);
			LevelControl level = manager.GetComponent<LevelControl>();
			// Game builds its own set of element prefabs in elements order, separate from the
			// editor's.
			level.objectsIntances = elements.Select(make => make(assets)).ToArray();
			level.mainTable = table.transform;
			level.floorFiller = floorTile;
			level.mainLight = mainLight;
			level.theBall = ball;
			level.lifeBall = spare;
			level.decalControl = table.transform.Find("Table_New/Table Decal").GetComponent<DecalControl>();
			level.loadingThumb = Image("loading", 200, 150);
			level.sets = Materials("set", 5);
			GUIGame gui = manager.GetComponent<GUIGame>();
			// The voices are voice 1 through voice 5.
			gui.voices = Enumerable.Range(1, 5).Select(i => Sound("voice " + i)).ToArray();
			gui.gameOverSnd = Sound("game over"); gui.extraBallSnd = Sound("extra ball"); gui.tiltSound = Sound("tilt");
			gui.scoreText = new GUIStyle(); gui.completeText = new GUIStyle(); gui.messageText = new GUIStyle(); gui.tiltText = new GUIStyle();
			gui.skinrest = Skin(); gui.emptySkin = Skin();
			gui.stars = new Texture2D[5];
			gui.emptystar = Image("empty star", 32, 32); gui.halfstar = Image("half star", 32, 32); gui.fullstar = Image("full star", 32, 32);
			gui.instructionsImage = Image("instructions", 600, 400);
			gui.mainLight = mainLight;
			TrialControl trial = manager.GetComponent<TrialControl>();
			// TrialControl gets its own game-over clip, separate from the GUI's.
			trial.gameOverSnd = Sound("game over"); trial.koinSnd = Sound("coin");
		}
	}
}
