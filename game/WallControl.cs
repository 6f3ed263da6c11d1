/*
 * Builds a filler mesh between wall reference transforms and shows it in one of three states,
 * storing the current state in the parent object's name as "name*state". Start caches the
 * components, waits a frame, reads the state back from the parent name and then runs CreateFiller.
 * ProjectSpace steps the state 0→1→2→0, rewrites the name and rebuilds. CreateFiller clears one
 * shared Mesh and, for state 1 or 2, fills its vertex, triangle and UV arrays from the transforms,
 * then gives that same mesh to both the filter and the collider; state 0 leaves it empty. Update
 * swaps the material when the global table index changes, and ball hits on a non-empty filler play
 * a sound scaled by impact speed.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

/// <summary>
/// The object needs a MeshFilter, MeshCollider and Renderer, and it must have a parent, because
/// Start reads and renames that parent.
/// </summary>
[System.Serializable][AddComponentMenu("Elements/Specific/WallControl")]
public class WallControl : MonoBehaviour
{
	/// <summary>
	/// Runs as a coroutine: it grabs the components first, so Update can use myRenderer from the
	/// first frame, and only then yields.
	/// </summary>
	public virtual IEnumerator Start()
	{
		myMesh = new Mesh();
		myTransform = transform;
		myMeshFilter = gameObject.GetComponent(typeof(MeshFilter)) as MeshFilter;
		myCollider = gameObject.GetComponent(typeof(MeshCollider)) as MeshCollider;
		myRenderer = GetComponent<Renderer>();
		yield return 0;
		// The parent name is read only after one frame has passed.
		parentName = myTransform.parent.name;
		// Splits on the '*' character. For example, "Room*2" gives ["Room","2"], so state becomes
		// 2 and parentName becomes "Room". Anything after a second '*' is ignored. Convert.ToInt32
		// throws if the suffix is not numeric.
		nameArr = parentName.Split("*"[0]);
		if (nameArr.Length > 1 && nameArr[1].Length > 0)
		{
			state = System.Convert.ToInt32(nameArr[1]);
			parentName = nameArr[0];
		}
		else
		{
			// No saved state, so the default state 0 is written back. For example, "Room" becomes
			// "Room*0", and ProjectSpace can then rewrite the suffix.
			myTransform.parent.name = parentName + "*" + state;
		}
		StartCoroutine(CreateFiller());
	}

	public virtual void Update()
	{
		// myIndex starts at 0, so the material is first set by CreateFiller and is changed here
		// only when the table index moves. spaceMaterials needs an entry for every index value.
		if (myIndex != GUISettingss.tableIndex)
		{
			myIndex = GUISettingss.tableIndex;
			myRenderer.material = spaceMaterials[myIndex];
		}
	}

	/// <summary>
	/// Advances the state and rebuilds the mesh. The parent name is rewritten from the stripped
	/// parentName, so it always carries exactly one suffix, for example "Room*1".
	/// </summary>
	public virtual void ProjectSpace()
	{
		state++;
		// Wraps 2 back to 0, which keeps state within 0–2, the only values CreateFiller handles.
		if (state >= 3)
		{
			state = 0;
		}
		myTransform.parent.name = parentName + "*" + state;
		StartCoroutine(CreateFiller());
	}

	/// <summary>
	/// After a one-frame yield, the whole body runs without yielding again. Two pending calls
	/// therefore never interleave their use of the shared scratch fields i, index and the arrays.
	/// </summary>
	public virtual IEnumerator CreateFiller()
	{
		yield return 0;
		// Clearing happens for every state. In state 0 nothing is rebuilt, so the mesh already
		// given to the filter and collider becomes empty.
		myMesh.Clear();
		if (state == 1)
		{
			// Layout with n = meshPoints.Length: index 0 is the first point at ground level, 1..n
			// are all points raised by wallHeight, n+1 is the last point at ground level, and n+2
			// and n+3 are a corner point and its raised copy. For example, n = 3 gives 7 vertices.
			arrLength = meshPoints.Length + 4;
			meshVertices = new Vector3[arrLength];
			// When the two reference points share a world x within 0.1, the corner vertex is their
			// midpoint along z. The next branch does the same along x when they share z.
			if (Mathf.Abs(refPoints[0].position.x - refPoints[1].position.x) < 0.1F)
			{
				meshVertices[meshVertices.Length - 2] = refPoints[0].localPosition + (Vector3.forward) * (refPoints[1].localPosition.z - refPoints[0].localPosition.z) * 0.5F;
				meshVertices[meshVertices.Length - 1] = meshVertices[meshVertices.Length - 2] + Vector3.up * wallHeight;
			}
			else if (Mathf.Abs(refPoints[0].position.z - refPoints[1].position.z) < 0.1F)
			{
				meshVertices[meshVertices.Length - 2] = refPoints[0].localPosition + (Vector3.right) * (refPoints[1].localPosition.x - refPoints[0].localPosition.x) * 0.5F;
				meshVertices[meshVertices.Length - 1] = meshVertices[meshVertices.Length - 2] + Vector3.up * wallHeight;
			}
			else if (refPoints[0].position.z - refPoints[1].position.z < 0)
			{
				if (refPoints[0].position.x - refPoints[1].position.x < 0)
				{
					meshVertices[meshVertices.Length - 2] = refPoints[0].localPosition + transform.InverseTransformDirection((Vector3.right) * (refPoints[1].position.x - refPoints[0].position.x));
					meshVertices[meshVertices.Length - 1] = meshVertices[meshVertices.Length - 2] + Vector3.up * wallHeight;
				}
				else
				{
					meshVertices[meshVertices.Length - 2] = refPoints[1].localPosition + transform.InverseTransformDirection((-Vector3.right) * (refPoints[1].position.x - refPoints[0].position.x));
					meshVertices[meshVertices.Length - 1] = meshVertices[meshVertices.Length - 2] + Vector3.up * wallHeight;
				}
			}
			else
			{
				if (refPoints[0].position.x - refPoints[1].position.x < 0)
				{
					meshVertices[meshVertices.Length - 2] = refPoints[1].localPosition + transform.InverseTransformDirection((-Vector3.right) * (refPoints[1].position.x - refPoints[0].position.x));
					meshVertices[meshVertices.Length - 1] = meshVertices[meshVertices.Length - 2] + Vector3.up * wallHeight;
				}
				else
				{
					meshVertices[meshVertices.Length - 2] = refPoints[0].localPosition + transform.InverseTransformDirection((Vector3.right) * (refPoints[1].position.x - refPoints[0].position.x));
					meshVertices[meshVertices.Length - 1] = meshVertices[meshVertices.Length - 2] + Vector3.up * wallHeight;
				}
			}
			// Only the two end points get ground-level vertices; all the others are raised.
			meshVertices[0] = meshPoints[0].localPosition;
			meshVertices[meshPoints.Length + 1] = meshPoints[meshPoints.Length - 1].localPosition;
			i = 1;
			while (i <= meshPoints.Length)
			{
				meshVertices[i] = meshPoints[i - 1].localPosition + Vector3.up * wallHeight;
				i = i + 1;
			}
			// Allocates n+3 triangles: one that closes the start, n+1 in the fan loop and one that
			// closes the end. Together they fill the array exactly (3 + 3(n+1) + 3 = 3(n+3)).
			meshTriangles = new int[(meshPoints.Length + 3) * 3];
			meshTriangles[0] = meshVertices.Length - 1;
			meshTriangles[1] = meshVertices.Length - 2;
			meshTriangles[2] = 0;
			meshTriangles[meshTriangles.Length - 3] = meshVertices.Length - 1;
			meshTriangles[meshTriangles.Length - 2] = meshVertices.Length - 3;
			meshTriangles[meshTriangles.Length - 1] = meshVertices.Length - 2;
			index = 3;
			i = 1;
			// Fans from the raised corner (last vertex) across each consecutive pair. With 7
			// vertices, i runs from 1 to 4, giving (6,0,1) through (6,3,4).
			while (i < meshVertices.Length - 2)
			{
				meshTriangles[index++] = meshVertices.Length - 1;
				meshTriangles[index++] = i - 1;
				meshTriangles[index++] = i;
				i = i + 1;
			}
			// Every UV is zero, so textured materials show a single texel colour.
			meshUVS = new Vector2[arrLength];
			i = 0;
			while (i < meshUVS.Length)
			{
				meshUVS[i] = Vector2.zero;
				i = i + 1;
			}
			// Vertices must be set before triangles, because Unity rejects triangle indices beyond
			// the current vertex count.
			myMesh.vertices = meshVertices;
			myMesh.triangles = meshTriangles;
			myMesh.uv = meshUVS;
			myMesh.RecalculateNormals();
			myMesh.RecalculateBounds();
			myMesh.Optimize();
			// The filter and the collider share the one Mesh instance, so each rebuild updates
			// both the visuals and the physics shape.
			myMeshFilter.mesh = myMesh;
			myRenderer.material = spaceMaterials[myIndex];
			myCollider.sharedMesh = myMesh;
		}
		else if (state == 2)
		{
			// State 2 with axis-aligned external references: a wider filler with three offset base
			// points, namely the reference midpoint and both references, each with a raised copy.
			if (Mathf.Abs(refPointsExt[0].position.x - refPointsExt[1].position.x) < 0.1F || Mathf.Abs(refPointsExt[0].position.z - refPointsExt[1].position.z) < 0.1F)
			{
				// With m = meshPointsExt.Length, the vertex count is L = m+8. Indices 0..m+1 are
				// laid out as in state 1, L-7 is the last ground point, L-6/L-5 is the offset
				// midpoint, L-4/L-3 is offset ref0, and L-2/L-1 is offset ref1.
				arrLength = meshPointsExt.Length + 8;
				meshVertices = new Vector3[arrLength];
				// The shift goes across the aligned axis, towards refPointsExt[2], scaled by
				// offset. This needs at least three external reference points.
				if (Mathf.Abs(refPointsExt[0].position.x - refPointsExt[1].position.x) < 0.1F)
				{
					diffVect = (Vector3.right) * (refPointsExt[2].position.x - refPointsExt[0].position.x);
				}
				else
				{
					diffVect = (Vector3.forward) * (refPointsExt[2].position.z - refPointsExt[0].position.z);
				}
				meshVertices[meshVertices.Length - 6] = (refPointsExt[0].localPosition + refPointsExt[1].localPosition) * 0.5F + transform.InverseTransformDirection(diffVect * (offset));
				meshVertices[meshVertices.Length - 5] = meshVertices[meshVertices.Length - 6] + Vector3.up * wallHeight;
				meshVertices[meshVertices.Length - 4] = refPointsExt[0].localPosition + transform.InverseTransformDirection(diffVect * (offset));
				meshVertices[meshVertices.Length - 3] = meshVertices[meshVertices.Length - 4] + Vector3.up * wallHeight;
				meshVertices[meshVertices.Length - 2] = refPointsExt[1].localPosition + transform.InverseTransformDirection(diffVect * (offset));
				meshVertices[meshVertices.Length - 1] = meshVertices[meshVertices.Length - 2] + Vector3.up * wallHeight;
				meshVertices[0] = meshPointsExt[0].localPosition;
				meshVertices[meshPointsExt.Length + 1] = meshPointsExt[meshPointsExt.Length - 1].localPosition;
				i = 1;
				while (i <= meshPointsExt.Length)
				{
					meshVertices[i] = meshPointsExt[i - 1].localPosition + Vector3.up * wallHeight;
					i = i + 1;
				}
				// Allocates m+9 triangles: the opening and closing triangles, one per loop step,
				// and five extra triangles at the middle step.
				meshTriangles = new int[(meshPointsExt.Length + 9) * 3];
				meshTriangles[0] = 0;
				meshTriangles[1] = meshVertices.Length - 4;
				meshTriangles[2] = meshVertices.Length - 3;
				meshTriangles[meshTriangles.Length - 3] = meshVertices.Length - 2;
				meshTriangles[meshTriangles.Length - 2] = meshVertices.Length - 7;
				meshTriangles[meshTriangles.Length - 1] = meshVertices.Length - 1;
				index = 3;
				// The split point is (m+1)/2 with integer division. For example, with m = 5 (L =
				// 13, split at 3), steps 0–2 fan to vertex 10 (raised ref0), step 3 adds six
				// triangles bridging vertices 7–12, and steps 4–6 fan to vertex 12 (raised ref1).
				i = 0;
				while (i <= meshPointsExt.Length + 1)
				{
					if (i < (meshPointsExt.Length + 1) / 2)
					{
						meshTriangles[index++] = i + 1;
						meshTriangles[index++] = i;
						meshTriangles[index++] = meshVertices.Length - 3;
					}
					else if (i > (meshPointsExt.Length + 1) / 2)
					{
						meshTriangles[index++] = i;
						meshTriangles[index++] = i - 1;
						meshTriangles[index++] = meshVertices.Length - 1;
					}
					else
					{
						meshTriangles[index++] = i;
						meshTriangles[index++] = meshVertices.Length - 3;
						meshTriangles[index++] = meshVertices.Length - 5;
						meshTriangles[index++] = i;
						meshTriangles[index++] = meshVertices.Length - 5;
						meshTriangles[index++] = meshVertices.Length - 1;
						meshTriangles[index++] = meshVertices.Length - 3;
						meshTriangles[index++] = meshVertices.Length - 4;
						meshTriangles[index++] = meshVertices.Length - 6;
						meshTriangles[index++] = meshVertices.Length - 3;
						meshTriangles[index++] = meshVertices.Length - 6;
						meshTriangles[index++] = meshVertices.Length - 5;
						meshTriangles[index++] = meshVertices.Length - 2;
						meshTriangles[index++] = meshVertices.Length - 1;
						meshTriangles[index++] = meshVertices.Length - 6;
						meshTriangles[index++] = meshVertices.Length - 1;
						meshTriangles[index++] = meshVertices.Length - 6;
						meshTriangles[index++] = meshVertices.Length - 5;
					}
					i = i + 1;
				}
				meshUVS = new Vector2[arrLength];
				i = 0;
				while (i < meshUVS.Length)
				{
					meshUVS[i] = Vector2.zero;
					i = i + 1;
				}
				myMesh.vertices = meshVertices;
				myMesh.triangles = meshTriangles;
				myMesh.uv = meshUVS;
				myMesh.RecalculateNormals();
				myMesh.RecalculateBounds();
				myMesh.Optimize();
				myMeshFilter.mesh = myMesh;
				myRenderer.material = spaceMaterials[myIndex];
				myCollider.sharedMesh = myMesh;
			}
			else
			{
				// Diagonal external references: checks whether the wall points lie beyond the
				// references, which calls for a straight-edged special layout.
				CheckIfSpecial();
				if (specialCase != 0)
				{
					arrLength = meshPointsExt.Length + 8;
					meshVertices = new Vector3[arrLength];
					if (specialCase == 1)
					{
						// In every special case, both end vertices land on one shared world x or z
						// line placed secOffset beyond one reference. Case 1: ref0 moves by
						// -secOffset, and ref1 moves by -(x1-x0+secOffset), so both end at
						// x0-secOffset.
						diffVect = (-Vector3.right) * (refPointsExt[1].position.x - refPointsExt[0].position.x + secOffset);
						meshVertices[meshVertices.Length - 4] = refPointsExt[0].localPosition + transform.InverseTransformDirection(-Vector3.right * (secOffset));
						meshVertices[meshVertices.Length - 2] = refPointsExt[1].localPosition + transform.InverseTransformDirection(diffVect);
					}
					else if (specialCase == 2)
					{
						diffVect = (Vector3.forward) * (refPointsExt[1].position.z - refPointsExt[0].position.z + secOffset);
						meshVertices[meshVertices.Length - 4] = refPointsExt[0].localPosition + transform.InverseTransformDirection(diffVect);
						meshVertices[meshVertices.Length - 2] = refPointsExt[1].localPosition + transform.InverseTransformDirection((Vector3.forward) * (secOffset));
					}
					else if (specialCase == 3)
					{
						diffVect = (-Vector3.right) * (refPointsExt[0].position.x - refPointsExt[1].position.x + secOffset);
						meshVertices[meshVertices.Length - 4] = refPointsExt[0].localPosition + transform.InverseTransformDirection(diffVect);
						meshVertices[meshVertices.Length - 2] = refPointsExt[1].localPosition + transform.InverseTransformDirection(-Vector3.right * (secOffset));
					}
					else if (specialCase == 4)
					{
						diffVect = (-Vector3.forward) * (refPointsExt[1].position.z - refPointsExt[0].position.z + secOffset);
						meshVertices[meshVertices.Length - 4] = refPointsExt[0].localPosition + transform.InverseTransformDirection(-Vector3.forward * (secOffset));
						meshVertices[meshVertices.Length - 2] = refPointsExt[1].localPosition + transform.InverseTransformDirection(diffVect);
					}
					else if (specialCase == 5)
					{
						diffVect = (Vector3.right) * (refPointsExt[1].position.x - refPointsExt[0].position.x + secOffset);
						meshVertices[meshVertices.Length - 4] = refPointsExt[0].localPosition + transform.InverseTransformDirection(diffVect);
						meshVertices[meshVertices.Length - 2] = refPointsExt[1].localPosition + transform.InverseTransformDirection((Vector3.right) * (secOffset));
					}
					else if (specialCase == 6)
					{
						diffVect = (Vector3.forward) * (refPointsExt[0].position.z - refPointsExt[1].position.z + secOffset);
						meshVertices[meshVertices.Length - 4] = refPointsExt[0].localPosition + transform.InverseTransformDirection((Vector3.forward) * (secOffset));
						meshVertices[meshVertices.Length - 2] = refPointsExt[1].localPosition + transform.InverseTransformDirection(diffVect);
					}
					else if (specialCase == 7)
					{
						diffVect = (Vector3.right) * (refPointsExt[0].position.x - refPointsExt[1].position.x + secOffset);
						meshVertices[meshVertices.Length - 4] = refPointsExt[0].localPosition + transform.InverseTransformDirection((Vector3.right) * (secOffset));
						meshVertices[meshVertices.Length - 2] = refPointsExt[1].localPosition + transform.InverseTransformDirection(diffVect);
					}
					else
					{
						diffVect = (-Vector3.forward) * (refPointsExt[0].position.z - refPointsExt[1].position.z + secOffset);
						meshVertices[meshVertices.Length - 4] = refPointsExt[0].localPosition + transform.InverseTransformDirection(diffVect);
						meshVertices[meshVertices.Length - 2] = refPointsExt[1].localPosition + transform.InverseTransformDirection(-Vector3.forward * (secOffset));
					}
					meshVertices[meshVertices.Length - 3] = meshVertices[meshVertices.Length - 4] + Vector3.up * wallHeight;
					meshVertices[meshVertices.Length - 1] = meshVertices[meshVertices.Length - 2] + Vector3.up * wallHeight;
					// The middle base vertex is derived from the two end vertices here, not from
					// the references, so it lies on the same offset line.
					meshVertices[meshVertices.Length - 6] = (meshVertices[meshVertices.Length - 4] + meshVertices[meshVertices.Length - 2]) * 0.5F;
					meshVertices[meshVertices.Length - 5] = meshVertices[meshVertices.Length - 6] + Vector3.up * wallHeight;
					meshVertices[0] = meshPointsExt[0].localPosition;
					meshVertices[meshPointsExt.Length + 1] = meshPointsExt[meshPointsExt.Length - 1].localPosition;
					i = 1;
					while (i <= meshPointsExt.Length)
					{
						meshVertices[i] = meshPointsExt[i - 1].localPosition + Vector3.up * wallHeight;
						i = i + 1;
					}
					// Uses the same triangle topology as the aligned state 2 branch, because the
					// vertex layout is identical.
					meshTriangles = new int[(meshPointsExt.Length + 9) * 3];
					meshTriangles[0] = 0;
					meshTriangles[1] = meshVertices.Length - 4;
					meshTriangles[2] = meshVertices.Length - 3;
					meshTriangles[meshTriangles.Length - 3] = meshVertices.Length - 2;
					meshTriangles[meshTriangles.Length - 2] = meshVertices.Length - 7;
					meshTriangles[meshTriangles.Length - 1] = meshVertices.Length - 1;
					index = 3;
					i = 0;
					while (i <= meshPointsExt.Length + 1)
					{
						if (i < (meshPointsExt.Length + 1) / 2)
						{
							meshTriangles[index++] = i + 1;
							meshTriangles[index++] = i;
							meshTriangles[index++] = meshVertices.Length - 3;
						}
						else if (i > (meshPointsExt.Length + 1) / 2)
						{
							meshTriangles[index++] = i;
							meshTriangles[index++] = i - 1;
							meshTriangles[index++] = meshVertices.Length - 1;
						}
						else
						{
							meshTriangles[index++] = i;
							meshTriangles[index++] = meshVertices.Length - 3;
							meshTriangles[index++] = meshVertices.Length - 5;
							meshTriangles[index++] = i;
							meshTriangles[index++] = meshVertices.Length - 5;
							meshTriangles[index++] = meshVertices.Length - 1;
							meshTriangles[index++] = meshVertices.Length - 3;
							meshTriangles[index++] = meshVertices.Length - 4;
							meshTriangles[index++] = meshVertices.Length - 6;
							meshTriangles[index++] = meshVertices.Length - 3;
							meshTriangles[index++] = meshVertices.Length - 6;
							meshTriangles[index++] = meshVertices.Length - 5;
							meshTriangles[index++] = meshVertices.Length - 2;
							meshTriangles[index++] = meshVertices.Length - 1;
							meshTriangles[index++] = meshVertices.Length - 6;
							meshTriangles[index++] = meshVertices.Length - 1;
							meshTriangles[index++] = meshVertices.Length - 6;
							meshTriangles[index++] = meshVertices.Length - 5;
						}
						i = i + 1;
					}
					meshUVS = new Vector2[arrLength];
					i = 0;
					while (i < meshUVS.Length)
					{
						meshUVS[i] = Vector2.zero;
						i = i + 1;
					}
					myMesh.vertices = meshVertices;
					myMesh.triangles = meshTriangles;
					myMesh.uv = meshUVS;
					myMesh.RecalculateNormals();
					myMesh.RecalculateBounds();
					myMesh.Optimize();
					myMeshFilter.mesh = myMesh;
					myRenderer.material = spaceMaterials[myIndex];
					myCollider.sharedMesh = myMesh;
				}
				else
				{
					// Diagonal without a special case: the layout is the same as state 1 (m+4
					// vertices).
					arrLength = meshPointsExt.Length + 4;
					meshVertices = new Vector3[arrLength];
					// The corner chosen is the opposite one to state 1's corner for the same
					// quadrant. For example, with ref0 at (0,0) and ref1 at (2,3), the corner is
					// ref1 moved by -2 along x, giving (0,3).
					if (refPointsExt[0].position.z - refPointsExt[1].position.z >= 0)
					{
						if (refPointsExt[0].position.x - refPointsExt[1].position.x >= 0)
						{
							meshVertices[meshVertices.Length - 2] = refPointsExt[1].localPosition + transform.InverseTransformDirection(-Vector3.right * (refPointsExt[1].position.x - refPointsExt[0].position.x));
							meshVertices[meshVertices.Length - 1] = meshVertices[meshVertices.Length - 2] + Vector3.up * wallHeight;
						}
						else
						{
							meshVertices[meshVertices.Length - 2] = refPointsExt[0].localPosition + transform.InverseTransformDirection(Vector3.right * (refPointsExt[1].position.x - refPointsExt[0].position.x));
							meshVertices[meshVertices.Length - 1] = meshVertices[meshVertices.Length - 2] + Vector3.up * wallHeight;
						}
					}
					else
					{
						if (refPointsExt[0].position.x - refPointsExt[1].position.x >= 0)
						{
							meshVertices[meshVertices.Length - 2] = refPointsExt[0].localPosition + transform.InverseTransformDirection(Vector3.right * (refPointsExt[1].position.x - refPointsExt[0].position.x));
							meshVertices[meshVertices.Length - 1] = meshVertices[meshVertices.Length - 2] + Vector3.up * wallHeight;
						}
						else
						{
							meshVertices[meshVertices.Length - 2] = refPointsExt[1].localPosition + transform.InverseTransformDirection(-Vector3.right * (refPointsExt[1].position.x - refPointsExt[0].position.x));
							meshVertices[meshVertices.Length - 1] = meshVertices[meshVertices.Length - 2] + Vector3.up * wallHeight;
						}
					}
					meshVertices[0] = meshPointsExt[0].localPosition;
					meshVertices[meshPointsExt.Length + 1] = meshPointsExt[meshPointsExt.Length - 1].localPosition;
					i = 1;
					while (i <= meshPointsExt.Length)
					{
						meshVertices[i] = meshPointsExt[i - 1].localPosition + Vector3.up * wallHeight;
						i = i + 1;
					}
					// The triangle count matches state 1, but every triangle has its vertex order
					// reversed, so the faces point the other way.
					meshTriangles = new int[(meshPointsExt.Length + 3) * 3];
					meshTriangles[0] = 0;
					meshTriangles[1] = meshVertices.Length - 2;
					meshTriangles[2] = meshVertices.Length - 1;
					meshTriangles[meshTriangles.Length - 3] = meshVertices.Length - 2;
					meshTriangles[meshTriangles.Length - 2] = meshVertices.Length - 3;
					meshTriangles[meshTriangles.Length - 1] = meshVertices.Length - 1;
					index = 3;
					i = 1;
					while (i < meshVertices.Length - 2)
					{
						meshTriangles[index++] = i;
						meshTriangles[index++] = i - 1;
						meshTriangles[index++] = meshVertices.Length - 1;
						i = i + 1;
					}
					meshUVS = new Vector2[arrLength];
					i = 0;
					while (i < meshUVS.Length)
					{
						meshUVS[i] = Vector2.zero;
						i = i + 1;
					}
					myMesh.vertices = meshVertices;
					myMesh.triangles = meshTriangles;
					myMesh.uv = meshUVS;
					myMesh.RecalculateNormals();
					myMesh.RecalculateBounds();
					myMesh.Optimize();
					myMeshFilter.mesh = myMesh;
					myRenderer.material = spaceMaterials[myIndex];
					myCollider.sharedMesh = myMesh;
				}
			}
		}
	}

	/// <summary>
	/// Picks one of eight layouts from the quadrant of ref1 relative to ref0. In each quadrant it
	/// tests two conditions against meshPointsExt[2] and meshPointsExt[Length-3], and the first
	/// match wins. It leaves 0 when neither holds. meshPointsExt needs at least three entries.
	/// </summary>
	public virtual void CheckIfSpecial()
	{
		specialCase = 0;
		// The outer test is ref1 further along +z than ref0; the inner test is ref1 further along
		// +x. Each of the four combinations maps to one pair of case numbers.
		if (refPointsExt[0].position.z - refPointsExt[1].position.z < 0)
		{
			if (refPointsExt[0].position.x - refPointsExt[1].position.x < 0)
			{
				if (refPointsExt[0].position.x - meshPointsExt[2].position.x > 0)
				{
					specialCase = 1;
				}
				else if (refPointsExt[1].position.z - meshPointsExt[meshPointsExt.Length - 3].position.z < 0)
				{
					specialCase = 2;
				}
			}
			else
			{
				if (refPointsExt[1].position.x - meshPointsExt[meshPointsExt.Length - 3].position.x > 0)
				{
					specialCase = 3;
				}
				else if (refPointsExt[0].position.z - meshPointsExt[2].position.z > 0)
				{
					specialCase = 4;
				}
			}
		}
		else
		{
			if (refPointsExt[0].position.x - refPointsExt[1].position.x < 0)
			{
				if (refPointsExt[1].position.x - meshPointsExt[meshPointsExt.Length - 3].position.x < 0)
				{
					specialCase = 5;
				}
				else if (refPointsExt[0].position.z - meshPointsExt[2].position.z < 0)
				{
					specialCase = 6;
				}
			}
			else
			{
				if (refPointsExt[0].position.x - meshPointsExt[2].position.x < 0)
				{
					specialCase = 7;
				}
				else if (refPointsExt[1].position.z - meshPointsExt[meshPointsExt.Length - 3].position.z > 0)
				{
					specialCase = 8;
				}
			}
		}
	}

	/// <summary>
	/// Reacts only to objects whose name contains "Ball", and only while a filler exists (state not
	/// 0).
	/// </summary>
	public virtual void OnCollisionEnter(Collision collisionInfo)
	{
		if (collisionInfo.gameObject.name.Contains("Ball") && state != 0 && collisionInfo.contacts.Length > 0)
		{
			contact = collisionInfo.contacts[0];
			// Impact speed is the relative velocity projected onto the first contact normal, so
			// glancing hits count for less.
			impactvel = Vector3.Dot(collisionInfo.relativeVelocity, contact.normal.normalized);
			if (impactvel > 4)
			{
				// Volume grows linearly above a speed of 4. For example, a speed of 6 gives
				// volumeFX × 1.0 and a speed of 8 gives volumeFX × 2.0. A speed of 4 or less plays
				// nothing.
				theVolume = GUISettingss.volumeFX * ((impactvel - 4) * 0.5F);
				// Passes the volume and a random value in [0.75, 1.35) to the sound component.
				mySound.PlayAudio(new float[]{theVolume, Random.Range(0.75F, 1.35F)});
			}
		}
	}

	/// <summary>
	/// The reference points and wall points used by state 1.
	/// </summary>
	public Transform[] refPoints;
	public Transform[] meshPoints;
	/// <summary>
	/// Used by state 2. The aligned branch reads refPointsExt[2], and CheckIfSpecial reads
	/// meshPointsExt[2] and meshPointsExt[Length-3].
	/// </summary>
	public Transform[] refPointsExt;
	public Transform[] meshPointsExt;
	/// <summary>
	/// Indexed by GUISettingss.tableIndex.
	/// </summary>
	public Material[] spaceMaterials;
	/// <summary>
	/// The height added to raise a vertex above its base point.
	/// </summary>
	public float wallHeight;
	/// <summary>
	/// Scales the distance toward refPointsExt[2] in the aligned state 2 layout.
	/// </summary>
	public float offset;
	/// <summary>
	/// The extra distance beyond a reference in the special state 2 layouts.
	/// </summary>
	public float secOffset;
	public WallSound mySound;
	/// <summary>
	/// Created once in Start and reused by every rebuild.
	/// </summary>
	private Mesh myMesh;
	private MeshFilter myMeshFilter;
	private MeshCollider myCollider;
	private Renderer myRenderer;
	private Transform myTransform;
	private Vector3 diffVect;
	/// <summary>
	/// Scratch arrays that are rebuilt on each CreateFiller call and handed to the mesh.
	/// </summary>
	private Vector3[] meshVertices;
	private int[] meshTriangles;
	private Vector2[] meshUVS;
	private bool hasChanged;
	/// <summary>
	/// Set by CheckIfSpecial: 0 means none, 1–8 select a layout.
	/// </summary>
	private int specialCase;
	/// <summary>
	/// 0 means no filler, 1 and 2 select a layout. The value is mirrored in the parent name suffix.
	/// </summary>
	private int state;
	private int arrLength;
	/// <summary>
	/// Loop and write cursors shared by the mesh-building loops.
	/// </summary>
	private int i;
	private int index;
	private string parentName;
	private string[] nameArr;
	/// <summary>
	/// The material index currently applied; Update compares it with the global index.
	/// </summary>
	private int myIndex;
	private float theVolume;
	private ContactPoint contact;
	private float impactvel;
}
