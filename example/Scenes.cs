// The engine's part: builds each scene's objects in code, as the engine would load them from the
// scene files, with blank placeholders for art, sound, skins and video.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Example
{
	public static class Scenes
	{
		/// <summary>The folder of the sample data the scenes bundle (tables, artwork).</summary>
		public static string data = Path.Combine(AppContext.BaseDirectory, "data");
		/// <summary>The store build's intro (bj) instead of the full build's (PlayIntroSound).</summary>
		public static bool store, lite;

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
			GameObject go = new GameObject(name, components);
			if (parent != null) go.transform.parent = parent;
			return go;
		}
		public static GameObject Shape(string name, Transform parent, params Type[] more)
		{
			GameObject go = Make(name, parent, typeof(MeshFilter), typeof(MeshRenderer));
			go.GetComponent<MeshFilter>().sharedMesh = Quad(name);
			foreach (Type t in more) go.AddComponent(t);
			return go;
		}
		static Mesh Quad(string name)
		{
			Mesh m = new Mesh { name = name };
			m.vertices = new[] { new Vector3(-0.5f, 0, -0.5f), new Vector3(-0.5f, 0, 0.5f), new Vector3(0.5f, 0, 0.5f), new Vector3(0.5f, 0, -0.5f) };
			m.uv = new[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };
			m.triangles = new[] { 0, 1, 2, 0, 2, 3 };
			m.RecalculateNormals();
			return m;
		}
		public static AudioClip Sound(string name) { return new AudioClip { name = name, length = 1f }; }
		public static Texture2D Image(string name, int w, int h) { return new Texture2D(w, h) { name = name }; }
		public static Material[] Materials(string name, int count) { return Enumerable.Range(0, count).Select(i => new Material { name = name + i }).ToArray(); }
		static GUISkin Skin() { return new GUISkin(); }
		static TextAsset[] Assets(string folder, string pattern, string ext)
		{
			return Directory.GetFiles(Path.Combine(data, folder), pattern).OrderBy(f => f)
				.Select(f => new TextAsset(Path.GetFileNameWithoutExtension(f), File.ReadAllBytes(f))).ToArray();
		}

		// ---- scenes ----
		static void Splash()
		{
			GameObject intro = Make("Intro", null, typeof(AudioSource));
			intro.GetComponent<AudioSource>().clip = Sound("intro"); intro.GetComponent<AudioSource>().clip.length = 3f;
			Splash splash = intro.AddComponent<Splash>();
			splash.artworks = Assets("artwork", "AW*.png", ".png");
			splash.thumbnails = Assets("artwork", "TN*.png", ".png");
			splash.tables = Assets("tables", "*.pbt", ".pbt");
			MovieTexture video = new MovieTexture { name = "intro video", duration = 3f };
			if (store)
			{
				bj b = intro.AddComponent<bj>();
				b.MyVideoTexture = video;
				b.lite = lite;
			}
			else
			{
				PlayIntroSound p = intro.AddComponent<PlayIntroSound>();
				p.MyVideoTexture = video;
				p.skinrest = Skin();
				p.CustomText = new GUIStyle();
			}
			GameObject music = Make("Music", null, typeof(AudioSource), typeof(bo));
			music.GetComponent<AudioSource>().clip = Sound("no song");
		}

		static void Settings()
		{
			GameObject menu = Make("Menu", null, typeof(TableDownloader));
			menu.GetComponent<TableDownloader>().noDecalImg = Image("no decal", 64, 128);
			GUISettingss s = menu.AddComponent<GUISettingss>();
			s.skintop = Skin(); s.skinmiddle = Skin(); s.skinbottom = Skin(); s.skinrest = Skin(); s.skinleft = Skin();
			s.skincenter = Skin(); s.skinright = Skin(); s.skinImage = Skin(); s.skinArrowLeft = Skin(); s.skinArrowRight = Skin(); s.emptySkin = Skin();
			s.loadingImage = Image("loading", 200, 150);
			s.checkedImage = Image("completed", 20, 20);
			s.emptystar = Image("empty star", 32, 32); s.halfstar = Image("half star", 32, 32); s.fullstar = Image("full star", 32, 32);
			s.stars = new Texture2D[5];
		}

		static void About()
		{
			Make("About", null, typeof(GUIAbout));
		}

		public static Action<Transform> editorContent;
		static void Editor()
		{
			if (editorContent != null) editorContent(null);
		}

		// ---- the game ----
		/// <summary>Element prefabs by the index a table file names (objectsIntances).</summary>
		public static Func<Transform, GameObject>[] elements =
		{
			Bumper,
			Block,
		};

		static GameObject Element(string name, Transform assets)
		{
			GameObject e = Make(name, assets, typeof(BoxCollider));
			e.tag = "PinballElement";
			Shape("CubeSelect", e.transform);
			return e;
		}

		static GameObject Bumper(Transform assets)
		{
			GameObject e = Element("Bumper", assets);
			ObstacleControl o = e.AddComponent<ObstacleControl>();
			GameObject body = Shape("Obstacle", e.transform, typeof(AudioSource));
			Light light = Make("Light", body.transform, typeof(Light)).GetComponent<Light>();
			BumperControl b = body.AddComponent<BumperControl>();
			b.mySound = Sound("bumper"); b.myLight = light;
			o.renderers = new Renderer[] { body.renderer };
			return e;
		}

		static GameObject Block(Transform assets)
		{
			GameObject e = Element("Block", assets);
			ObstacleControl o = e.AddComponent<ObstacleControl>();
			o.renderers = new Renderer[] { Shape("Obstacle", e.transform, typeof(BoxCollider)).renderer };
			return e;
		}

		static void Game()
		{
			// Prefabs are kept under one asset root: they get no calls and are not found.
			Transform assets = Player.MakeAsset(Make("Prefabs", null)).transform;

			GameObject table = Make("Table", null, typeof(AudioSource), typeof(TableControl));
			Make("Floor", table.transform);
			Make("Obstacles", table.transform);
			GameObject tableNew = Make("Table_New", table.transform);
			GameObject body = Shape("Table", tableNew.transform);
			GameObject decal = Shape("Table Decal", tableNew.transform);
			DecalControl decalControl = decal.AddComponent<DecalControl>();
			decalControl.baseImg = Image("base decal", 512, 1024);
			decalControl.holes = new[] { Image("hole", 43, 43) };
			TableControl tableControl = table.GetComponent<TableControl>();
			tableControl.selectedChildren = new[] { body };
			tableControl.myTextures = Materials("table", 5);
			table.GetComponent<AudioSource>().clip = Sound("nudge");

			GameObject target = Make("Camera Target", null);
			GameObject cam = Make("Main Camera", null, typeof(Camera), typeof(GameCamera));
			cam.tag = "MainCamera";
			GameCamera gameCamera = cam.GetComponent<GameCamera>();
			gameCamera.target = target.transform; gameCamera.constDegrees = 40; gameCamera.camSpeed = 1;

			for (int i = 0; i < 10; i++) Shape("Percentage Light " + i, null).tag = "Percentage";
			GameObject mainLight = Make("Main Light", null, typeof(Light));
			Make("Billboard", null, typeof(Billboard)).GetComponent<Billboard>().loadingText = new GUIStyle();

			GameObject tile = Shape("Floor_01", assets, typeof(BoxCollider), typeof(TileControl));
			tile.GetComponent<TileControl>().myMaterials = Materials("floor", 5);
			GameObject ball = Shape("Ball", assets, typeof(SphereCollider), typeof(Rigidbody), typeof(AudioSource), typeof(BallControl));
			ball.tag = "Ball";
			BallControl ballControl = ball.GetComponent<BallControl>();
			ballControl.normalRollSound = Sound("roll"); ballControl.highRollSound = Sound("high roll"); ballControl.lowRollSound = Sound("low roll");
			GameObject spare = Shape("Spare Ball", assets, typeof(SphereCollider), typeof(Rigidbody), typeof(LifeBallControl));

			GameObject manager = Make("Manager", null, typeof(AudioSource), typeof(TableDownloader), typeof(LevelControl), typeof(GUIGame), typeof(TrialControl));
			manager.GetComponent<TableDownloader>().noDecalImg = Image("no decal", 64, 128);
			LevelControl level = manager.GetComponent<LevelControl>();
			level.objectsIntances = elements.Select(make => make(assets)).ToArray();
			level.mainTable = table.transform;
			level.floorFiller = tile;
			level.mainLight = mainLight;
			level.theBall = ball;
			level.lifeBall = spare;
			level.decalControl = decalControl;
			level.loadingThumb = Image("loading", 200, 150);
			level.sets = Materials("set", 5);
			GUIGame gui = manager.GetComponent<GUIGame>();
			gui.voices = Enumerable.Range(1, 5).Select(i => Sound("voice " + i)).ToArray();
			gui.gameOverSnd = Sound("game over"); gui.extraBallSnd = Sound("extra ball"); gui.tiltSound = Sound("tilt");
			gui.scoreText = new GUIStyle(); gui.completeText = new GUIStyle(); gui.messageText = new GUIStyle(); gui.tiltText = new GUIStyle();
			gui.skinrest = Skin(); gui.emptySkin = Skin();
			gui.stars = new Texture2D[5];
			gui.emptystar = Image("empty star", 32, 32); gui.halfstar = Image("half star", 32, 32); gui.fullstar = Image("full star", 32, 32);
			gui.instructionsImage = Image("instructions", 600, 400);
			gui.mainLight = mainLight;
			TrialControl trial = manager.GetComponent<TrialControl>();
			trial.gameOverSnd = Sound("game over"); trial.koinSnd = Sound("coin");
		}
	}
}
