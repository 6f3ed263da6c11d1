// The host program: builds a scene, runs the frame loop, feeds the input script and prints what
// the screen would show.
//   dotnet run --project example -- <Scene> [input script] [--store] [--seconds N]
//   dotnet run --project example -- make-samples
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Example
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			List<string> rest = args.ToList();
			Scenes.store = Take(rest, "--store");
			float seconds = 60;
			int at = rest.IndexOf("--seconds");
			if (at >= 0) { seconds = float.Parse(rest[at + 1]); rest.RemoveRange(at, 2); }
			if (rest.Count == 0) { Console.WriteLine("usage: <Scene> [input script] [--store] [--seconds N] | make-samples"); return 2; }
			if (rest[0] == "make-samples") { Samples.Make(Path.Combine("example", "data")); return 0; }

			Start();
			Host host = new Host();
			Player.LoadScene(rest[0]);
			string[] script = rest.Count > 1 ? File.ReadAllLines(rest[1]) : new[] { "wait " + seconds };
			foreach (string line in script) host.Run(line);
			PlayerPrefs.Save();
			return 0;
		}

		static bool Take(List<string> args, string flag) { return args.Remove(flag); }

		/// <summary>What the engine's runtime sets up: the user's documents folder, where the scripts keep their files.</summary>
		public static void Start()
		{
			Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile, Environment.SpecialFolderOption.DoNotVerify) + "/Documents");
			Player.Reset();
			Scenes.Register();
		}
	}

	/// <summary>Runs input script lines and prints the screen each time it changes.</summary>
	public class Host
	{
		string lastScreen = "";
		int heard;
		public TextWriter output = Console.Out;

		public Host() { Player.afterGUI = Print; }

		void Print()
		{
			if (heard > AudioSource.played.Count) heard = 0;
			for (; heard < AudioSource.played.Count; heard++)
				if (heard == 0 || AudioSource.played[heard] != AudioSource.played[heard - 1]) output.WriteLine("sound: " + AudioSource.played[heard]);
			string screen = Screen();
			if (screen == lastScreen) return;
			lastScreen = screen;
			output.WriteLine("--- screen at " + Time.time.ToString("0.00") + " s (" + Application.loadedLevelName + ") ---");
			output.Write(screen);
		}

		public static string Screen()
		{
			return string.Concat(GUI.shown.Where(e => e.kind != "Texture" || e.image != null).Select(e => "  " + e + "\n"));
		}

		public void Run(string line)
		{
			string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0 || w[0].StartsWith("#")) return;
			string rest = line.Trim().Substring(w[0].Length).Trim();
			switch (w[0])
			{
				case "wait": Frames((int)Math.Round(float.Parse(rest) / (1f / 60f))); break;
				case "frames": Frames(int.Parse(rest)); break;
				case "down": Player.SetKey(rest, true); break;
				case "up": Player.SetKey(rest, false); break;
				case "axis": Player.SetAxis(rest.Split('=')[0].Trim(), float.Parse(rest.Split('=')[1])); break;
				case "mouse":
					float x;
					if (float.TryParse(w[1], out x)) Player.SetMouse(x, float.Parse(w[2]));
					else { Vector3 p = Camera.main.WorldToScreenPoint(Find(rest).transform.position); Player.SetMouse(p.x, p.y); }
					break;
				case "click": GUI.Click(float.Parse(w[1]), float.Parse(w[2])); break;
				case "drag": GUI.Drag(float.Parse(w[1]), float.Parse(w[2])); break;
				case "type": GUI.Type(rest); break;
				case "pref": PlayerPrefs.SetString(rest.Split('=')[0].Trim(), rest.Substring(rest.IndexOf('=') + 1)); PlayerPrefs.Save(); break;
				case "collide": Collide(Target(rest), Other(rest), rest.EndsWith(" stay") ? "OnCollisionStay" : rest.EndsWith(" exit") ? "OnCollisionExit" : "OnCollisionEnter"); break;
				case "trigger": Player.Send(Find(Target(rest)), "OnTriggerEnter", Find(Other(rest)).GetComponent<Collider>()); break;
				case "move": Move(Find(Before(rest, w.Length - 3)), new Vector3(float.Parse(w[w.Length - 3]), float.Parse(w[w.Length - 2]), float.Parse(w[w.Length - 1]))); break;
				case "print": output.Write(Screen()); break;
				case "show": Show(rest); break;
				default: throw new ArgumentException("unknown input line: " + line);
			}
		}

		// Object names may hold spaces: "<object> with <other> [stay|exit]", "<object> <x> <y> <z>".
		static string Target(string rest) { return rest.Substring(0, rest.IndexOf(" with ")); }
		static string Other(string rest)
		{
			string other = rest.Substring(rest.IndexOf(" with ") + 6);
			return other.EndsWith(" stay") || other.EndsWith(" exit") ? other.Substring(0, other.Length - 5) : other;
		}
		static string Before(string rest, int words) { return string.Join(" ", rest.Split(' ').Take(words - 1)); }

		/// <summary>The scene object with that name (the newest when several share it; editor pieces also by the
		/// part of their name before "*"), or "name/child/...".</summary>
		public static GameObject Find(string name)
		{
			string[] parts = name.Split(new[] { '/' }, 2);
			if (parts.Length > 1 && GameObject.Find(name)) return GameObject.Find(name);
			GameObject found = Player.Objects().LastOrDefault(g => g.name == parts[0] || g.name.StartsWith(parts[0] + "*"));
			if (found == null || parts.Length == 1) return found;
			Transform child = found.transform.Find(parts[1]);
			return child == null ? null : child.gameObject;
		}

		/// <summary>Stands in for physics: puts the object there, at rest.</summary>
		public static void Move(GameObject go, Vector3 position)
		{
			go.transform.position = position;
			Rigidbody body = go.GetComponent<Rigidbody>();
			if (body) body.velocity = body.angularVelocity = Vector3.zero;
		}

		/// <summary>Stands in for collision detection: the object is hit by the other. The contact normal
		/// points from the other into the object; the relative velocity is the other's less the object's.</summary>
		public static void Collide(string target, string other, string message)
		{
			GameObject t = Find(target), o = Find(other);
			Rigidbody tb = t.GetComponent<Rigidbody>(), ob = o.GetComponent<Rigidbody>();
			Collision c = new Collision
			{
				gameObject = o,
				relativeVelocity = (ob ? ob.velocity : Vector3.zero) - (tb ? tb.velocity : Vector3.zero),
				contacts = new[] { new ContactPoint { point = o.transform.position, normal = (t.transform.position - o.transform.position).normalized } },
			};
			Player.Send(t, message, c);
		}

		/// <summary>Prints the table's pieces (or the camera) whose names start with the text: where they stand and how they are turned.</summary>
		void Show(string prefix)
		{
			foreach (GameObject g in Player.Objects().Where(g => g.name.StartsWith(prefix) && (g.GetComponent<Camera>() || (g.transform.parent != null && g.transform.parent.name == "Obstacles"))))
				output.WriteLine("  " + g.name + " at " + g.transform.position + " turned " + g.transform.eulerAngles.y.ToString("0.#")
					+ (g.GetComponent<ObstacleControl>() ? " style " + g.GetComponent<ObstacleControl>().myType : "")
					+ (g.GetComponent<Camera>() ? " looking down " + g.transform.eulerAngles.x.ToString("0.#") + (g.GetComponent<Camera>().orthographic ? " (map view)" : "") : "")
					+ (GUISettingss.selectedObjects.Cast<object>().Contains(g) ? " (selected)" : ""));
			Renderer decal = prefix == "Table Decal" ? Find("Table/Table_New/Table Decal").renderer : null;
			if (decal && decal.enabled)
			{
				Texture2D image = (Texture2D)decal.material.mainTexture;
				// The floor cells (column * 24 + row, 43 pixels each before scaling) where the decal is cut through.
				output.WriteLine("  Table Decal shown, cut at floor cells: " + string.Join(" ", Enumerable.Range(0, 288)
					.Where(c => image.GetPixel((c / 24 * 43 + 21) * image.width / 516, (c % 24 * 43 + 21) * image.height / 1032).a < 0.1f)));
			}
		}

		public void Frames(int count)
		{
			for (int i = 0; i < count; i++) Player.Frame();
		}
	}
}
