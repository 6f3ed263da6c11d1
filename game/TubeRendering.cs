/*
 * Builds a tube mesh along a path by placing a ring of 12 points at each added point, rotated by
 * that point's rotation and scaled by a fixed radius. Points from AddPoint run forward; points
 * from AddPoint2 are inserted at the front, so that second list is reversed. BuildTube appends it
 * to the first list and joins neighboring rings with quads. It fills the given mesh, then builds
 * newMesh with the same vertices and reversed winding. ResetAll should be called between builds,
 * because BuildTube adds the second list into the first.
 */
using UnityEngine;
using System.Collections.Generic;

public class TubeRendering
{
	float constRadius = 0.7f;
	int crossSegments = 12;
	List<TubeVertex> myVertices;
	List<TubeVertex> myVertices2;
	Vector3[] crossPoints;
	Vector3[] meshVertices;				
	Vector2[] uvs;
	Color[] colors;
	int[] tris ;
	int[] tris2;
	int[] lastVertices;
	int[] theseVertices;
	Quaternion theRotation;
	int p;
	int c;
	int vertexIndex;
	int start;
	int temp;

	public Mesh newMesh;

	public TubeRendering()
	{
		myVertices = new List<TubeVertex>();
		myVertices2 = new List<TubeVertex>();
		crossPoints = new Vector3[crossSegments];
		// The ring lies on the unit circle in the XY plane, with points 30 degrees apart for 12
		// segments.
		float angleinc = 2 * Mathf.PI /crossSegments;
		for (c=0;c<crossSegments;c++)
			crossPoints[c] = new Vector3(Mathf.Cos(angleinc *c),Mathf.Sin(angleinc *c),0);
		
		lastVertices = new int[crossSegments];
		theseVertices = new int[crossSegments];	
	}

	public void AddPoint(Vector3 pos, Quaternion rot)
	{
        pos.y += 0.5f;
		myVertices.Add(new TubeVertex(pos, rot, constRadius));
	}

	public void AddPoint2(Vector3 pos, Quaternion rot)
	{
        pos.y += 0.5f;
		myVertices2.Insert(0,new TubeVertex(pos, rot, constRadius));
	}
	
	public void ResetAll()
	{
		myVertices.Clear();
		myVertices2.Clear();
	}
	
	public void BuildTube(Mesh destMesh)
	{
		myVertices.AddRange( myVertices2);
		
		meshVertices  = new Vector3[myVertices.Count * crossSegments];					
		uvs = new Vector2[myVertices.Count * crossSegments];
		colors = new Color[myVertices.Count * crossSegments];
		tris = new int[myVertices.Count * crossSegments * 6];
		tris2 = new int[myVertices.Count * crossSegments * 6];
		for(p=0;p< myVertices.Count; p++)
		{
			for ( c=0;c<crossSegments;c++)
			{
				// Ring p occupies indices p*12 to p*12+11; for example, p = 2 and c = 5 give 29.
				vertexIndex = p*crossSegments + c;
				meshVertices[vertexIndex] = myVertices[p].point + (myVertices[p].rot * crossPoints[c] *myVertices[p].radius);
				// u goes around the ring (c/12) and v runs along the path (p/count).
				uvs [vertexIndex] = new Vector2 ((0.0f+c)/crossSegments, (0.0f+p)/myVertices.Count);
				colors[vertexIndex] = Color.white;
				
				// Keeps the previous ring's indices so the quads below can join the two rings.
				lastVertices[c] = theseVertices[c];
				theseVertices[c] = p*crossSegments + c;				
			}
			if (p>0)
			{
				for (c=0;c<crossSegments;c++)
				{
					// Each quad is two triangles: (last[c], last[c+1], this[c]) and (this[c],
					// last[c+1], this[c+1]), where % wraps c = 11 back to 0 to close the ring.
					start = (p*crossSegments + c)*6;
					tris[start +0] = lastVertices[c];
					tris[start +1] = lastVertices[(c+1)%crossSegments];
					tris[start +2] = theseVertices[c];
					tris[start +3] = tris[start +2] ;
					tris[start +4] = tris[start +1] ;
					tris[start +5] = theseVertices[(c+1)%crossSegments];
				}
			}
		}
		
		for(p = 0; p < tris.Length/3; p++)
		{
			// Swapping the first two indices reverses each triangle's winding, so (a, b, c)
			// becomes (b, a, c) and the second mesh's faces and normals point the opposite way.
			tris2[p*3] = tris[p*3+1];
			tris2[p*3+2] = tris[p*3+2];
			tris2[p*3+1] = tris[p*3];
		}
		
		destMesh.Clear();
		destMesh.name = "extruded";
		destMesh.vertices = meshVertices;
		destMesh.uv = uvs;
		destMesh.triangles = tris;
		destMesh.RecalculateNormals();
		
		// The second mesh is created once and reused on later builds.
		if(!newMesh)
		{
			newMesh = new Mesh();
		}
		newMesh.Clear();
		newMesh.name = "extrudedCol";
		newMesh.vertices = meshVertices;
		newMesh.uv = uvs;
		newMesh.triangles = tris2;
		newMesh.RecalculateNormals();
	}
}
