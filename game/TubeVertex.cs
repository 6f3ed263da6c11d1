/*
 * Holds one tube point with its radius, color and rotation; each constructor sets only some
 * fields, leaving the others at their initializer values.
 */
using System;
using UnityEngine;
[Serializable()]
public class TubeVertex
{
	public Vector3 point;
	public float radius = 1f;
	public Color color = Color.white;
	public Quaternion rot = Quaternion.identity;
	
	public TubeVertex(Vector3 pt,Quaternion r,float radius)
		{
			point=pt; 
			rot=r; 
			this.radius=radius;
		}
	
	/// <summary>
	/// Rotation stays identity here, and the reset lines are overwritten by the parameters right
	/// after.
	/// </summary>
	public TubeVertex(Vector3 pt,float r,Color c)
		{
			point = Vector3.zero;
			radius = 1f;
			color = Color.white;
			point=pt; 
			radius=r; 
			color=c;
		}
}
