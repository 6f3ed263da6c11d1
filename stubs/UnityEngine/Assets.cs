// Stand-in of the game engine's assets and render/audio components. Nothing is drawn or heard:
// textures and meshes hold real data, audio keeps its play state and records what was played.
using System;
using System.Collections.Generic;
using System.Linq;
using StbImageSharp;

namespace UnityEngine
{
	public abstract class Asset : Object
	{
		internal virtual Object Copy() { Asset a = (Asset)MemberwiseClone(); a.name = name; return a; }
	}

	public class Texture : Asset
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		/// <summary>
		/// The format and mipmap arguments are ignored here; in Unity they set the pixel format and
		/// whether the texture gets mipmaps.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width; this.height = height;
			pixels = new Color[width * height];
		}
		internal override Object Copy() { Texture2D t = (Texture2D)base.Copy(); t.pixels = (Color[])pixels.Clone(); return t; }

		// Really decodes PNG or JPEG and takes the image's size; rows count from the bottom.
		public bool LoadImage(byte[] data)
		{
			ImageResult img;
			try { img = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha); }
			catch (Exception) { return false; }
			width = img.Width; height = img.Height;
			pixels = new Color[width * height];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					int s = ((height - 1 - y) * width + x) * 4;
					pixels[y * width + x] = new Color(img.Data[s] / 255f, img.Data[s + 1] / 255f, img.Data[s + 2] / 255f, img.Data[s + 3] / 255f);
				}
			return true;
		}

		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public Color[] GetPixels(int x, int y, int w, int h)
		{
			Color[] r = new Color[w * h];
			for (int j = 0; j < h; j++)
				for (int i = 0; i < w; i++) r[j * w + i] = pixels[(y + j) * width + x + i];
			return r;
		}
		/// <summary>
		/// Out-of-range coordinates are always clamped to the edge here; Unity repeats them instead
		/// when the texture's wrap mode is Repeat.
		/// </summary>
		public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
		public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
		public void SetPixels(int x, int y, int w, int h, Color[] colors)
		{
			for (int j = 0; j < h; j++)
				for (int i = 0; i < w; i++) pixels[(y + j) * width + x + i] = colors[j * w + i];
		}
		public bool Resize(int w, int h) { width = w; height = h; pixels = new Color[w * h]; return true; }
		/// <summary>
		/// This does nothing here, since the pixels already sit in the array; in Unity, Apply
		/// uploads the changed pixels to the graphics card.
		/// </summary>
		public void Apply() { }
	}

	// A placeholder video: it plays for its duration.
	public class MovieTexture : Texture
	{
		public float duration = 0;
		[NonSerialized] float endsAt = -1;
		public bool isPlaying { get { return endsAt >= 0 && Time.time < endsAt; } }
		public bool isReadyToPlay { get { return true; } }
		public void Play() { endsAt = Time.time + duration; }
		public void Stop() { endsAt = -1; }
	}

	public class AudioClip : Asset
	{
		public float length;
		public bool isReadyToPlay { get { return true; } }
	}

	public class TextAsset : Asset
	{
		byte[] data;
		public TextAsset(string name, byte[] bytes) { this.name = name; data = bytes; }
		public byte[] bytes { get { return data; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
	}

	public class Material : Asset
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public int renderQueue = 2000;
	}

	public class Mesh : Asset
	{
		/// <summary>
		/// These arrays are shared, not copied, so editing an element of a returned array edits the
		/// mesh itself; Unity's getters return copies.
		/// </summary>
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];
		public Vector3[] normals = new Vector3[0];
		public Bounds bounds;
		internal override Object Copy()
		{
			Mesh m = (Mesh)base.Copy();
			m.vertices = (Vector3[])vertices.Clone(); m.triangles = (int[])triangles.Clone();
			m.uv = (Vector2[])uv.Clone(); m.normals = (Vector3[])normals.Clone();
			return m;
		}
		public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; normals = new Vector3[0]; }
		public void Optimize() { }

		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[vertices.Length];
			for (int t = 0; t + 2 < triangles.Length; t += 3)
			{
				int a = triangles[t], b = triangles[t + 1], c = triangles[t + 2];
				Vector3 face = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
				n[a] += face; n[b] += face; n[c] += face;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			normals = n;
		}

		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			Vector3 min = vertices[0], max = vertices[0];
			foreach (Vector3 v in vertices)
			{
				min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
				max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
			}
			bounds = new Bounds((min + max) / 2, max - min);
		}

		// Merges the meshes, each vertex through its instance's matrix.
		public void CombineMeshes(CombineInstance[] combine)
		{
			List<Vector3> v = new List<Vector3>(), n = new List<Vector3>();
			List<Vector2> u = new List<Vector2>();
			List<int> t = new List<int>();
			foreach (CombineInstance c in combine)
			{
				if (c.mesh == null) continue;
				int offset = v.Count;
				Matrix4x4 m = c.transform;
				v.AddRange(c.mesh.vertices.Select(p => m.MultiplyPoint3x4(p)));
				n.AddRange(c.mesh.normals.Length == c.mesh.vertices.Length ? c.mesh.normals.Select(d => m.MultiplyVector(d).normalized) : c.mesh.vertices.Select(p => Vector3.zero));
				u.AddRange(c.mesh.uv.Length == c.mesh.vertices.Length ? c.mesh.uv : c.mesh.vertices.Select(p => Vector2.zero));
				t.AddRange(c.mesh.triangles.Select(i => i + offset));
			}
			vertices = v.ToArray(); normals = n.ToArray(); uv = u.ToArray(); triangles = t.ToArray();
			RecalculateBounds();
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] mats = { new Material() };
		[NonSerialized] bool ownMaterials;
		// The engine gives the renderer its own copies of shared materials on first use.
		Material[] Own()
		{
			if (!ownMaterials) { mats = mats.Select(m => m == null ? null : (Material)m.Copy()).ToArray(); ownMaterials = true; }
			return mats;
		}
		public Material material { get { return Own().Length > 0 ? mats[0] : null; } set { mats = new[] { value }; ownMaterials = true; } }
		public Material[] materials { get { return (Material[])Own().Clone(); } set { mats = (Material[])value.Clone(); ownMaterials = true; } }
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[2];
		public void SetPosition(int index, Vector3 p)
		{
			// This grows the array for any index here; Unity reports an error for an index past
			// the line's position count.
			if (index >= positions.Length) System.Array.Resize(ref positions, index + 1);
			positions[index] = p;
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		// The engine gives the object its own copy of a shared mesh on first use.
		public Mesh mesh
		{
			get { if (sharedMesh != null && !ownMesh) { sharedMesh = (Mesh)sharedMesh.Copy(); ownMesh = true; } return sharedMesh; }
			set { sharedMesh = value; ownMesh = true; }
		}
		[NonSerialized] bool ownMesh;
	}

	public class Light : Behaviour
	{
		public LightShadows shadows = LightShadows.Soft;
	}

	public class AudioSource : Behaviour
	{
		/// <summary>What was played, for the host to read: the clip's name, one line each.</summary>
		public static readonly List<string> played = new List<string>();
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		[NonSerialized] float endsAt = -1;
		public bool isPlaying { get { return endsAt >= 0 && Time.time < endsAt; } }
		public void Play()
		{
			// The end time ignores pitch here; in Unity a pitch of 2 plays a clip in half its
			// length.
			endsAt = Time.time + (clip == null ? 0 : clip.length);
			if (clip != null) played.Add(clip.name);
		}
		public void Stop() { endsAt = -1; }
		/// <summary>
		/// volumeScale is ignored here; Unity scales the one-shot's volume by it.
		/// </summary>
		public void PlayOneShot(AudioClip c, float volumeScale) { if (c != null) played.Add(c.name); }
	}
}
