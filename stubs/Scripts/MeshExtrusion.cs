// Small replacement of an outside helper script: sweeps the outline of a mesh through a row of
// section matrices to build a tube-like mesh.
using System.Collections.Generic;
using UnityEngine;

public static class MeshExtrusion
{
	/// <summary>An outline edge: two vertex indices in the order of the one triangle that uses it.</summary>
	public class Edge
	{
		public int[] vertexIndex = new int[2];
	}

	// The edges used by one triangle only.
	public static Edge[] BuildManifoldEdges(Mesh mesh)
	{
		Dictionary<long, int> count = new Dictionary<long, int>();
		List<int[]> ordered = new List<int[]>();
		int[] t = mesh.triangles;
		for (int i = 0; i + 2 < t.Length; i += 3)
			for (int k = 0; k < 3; k++)
			{
				int a = t[i + k], b = t[i + (k + 1) % 3];
				long key = (long)Mathf.Min(a, b) << 32 | (uint)Mathf.Max(a, b);
				int n;
				count[key] = count.TryGetValue(key, out n) ? n + 1 : 1;
				ordered.Add(new[] { a, b });
			}
		List<Edge> edges = new List<Edge>();
		foreach (int[] e in ordered)
			if (count[(long)Mathf.Min(e[0], e[1]) << 32 | (uint)Mathf.Max(e[0], e[1])] == 1)
				edges.Add(new Edge { vertexIndex = e });
		return edges.ToArray();
	}

	// Builds dst from the source's vertices put through each section, consecutive sections joined
	// by a quad on every outline edge; the faces are turned when invertFaces.
	public static void ExtrudeMesh(Mesh src, Mesh dst, Matrix4x4[] sections, Edge[] edges, bool invertFaces)
	{
		Vector3[] v = src.vertices;
		Vector2[] uv = src.uv;
		int n = v.Length;
		Vector3[] vertices = new Vector3[n * sections.Length];
		Vector2[] uvs = new Vector2[vertices.Length];
		for (int s = 0; s < sections.Length; s++)
			for (int i = 0; i < n; i++)
			{
				vertices[s * n + i] = sections[s].MultiplyPoint3x4(v[i]);
				uvs[s * n + i] = new Vector2(uv.Length == n ? uv[i].x : 0, sections.Length > 1 ? s / (sections.Length - 1f) : 0);
			}
		List<int> triangles = new List<int>();
		for (int s = 0; s + 1 < sections.Length; s++)
			foreach (Edge e in edges)
			{
				int a = s * n + e.vertexIndex[0], b = s * n + e.vertexIndex[1], c = a + n, d = b + n;
				if (invertFaces) triangles.AddRange(new[] { a, c, b, b, c, d });
				else triangles.AddRange(new[] { a, b, c, b, d, c });
			}
		dst.Clear();
		dst.vertices = vertices;
		dst.uv = uvs;
		dst.triangles = triangles.ToArray();
		dst.RecalculateNormals();
		dst.RecalculateBounds();
	}
}
