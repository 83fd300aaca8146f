/*
 * One cross-section of a strip: a centre point, its right and left edge points, and a direction
 * vector, as read by MeshMaker.
 */
using UnityEngine;

public class MeshInfo
{
	public MeshInfo()
	{
		Pos = Vector3.zero;
		DirectVec = Vector3.zero;
	}
	
	public MeshInfo(Vector3 pos)
	{
		Pos = pos;
		DirectVec = Vector3.zero;
	}

	public MeshInfo(Vector3 pos, Vector3 normalizedVec)
	{
		Pos = pos;
		DirectVec = normalizedVec;
	}
	
	public MeshInfo(Vector3 pos, Vector3 right, Vector3 left)
	{
		Pos = pos;
		Right = right;
		Left = left;
	}
	
	public Vector3 Pos { get; private set; }

	public Vector3 DirectVec { get; private set; }

	public Vector3 Right { get; private set; }

	public Vector3 Left { get; private set; }

	/// <summary>
	/// The distance from the centre to the right edge only. Right stays zero until it is set, so
	/// after the first three constructors this is Pos's distance from the origin.
	/// </summary>
	public float Width => (Right - Pos).magnitude;

	public Vector3 HorizontalVec => (Right - Pos).normalized;

	public void UpdateInfo(Vector3 center, Vector3 right, Vector3 left)
	{
		Pos = center;
		Right = right;
		Left = left;
	}
	
	public void SetMeshWidth(Vector3 right, Vector3 left)
	{
		Right = right;
		Left  = left;
	}

	public void SetDirect(Vector3 direct)
	{
		DirectVec = direct;
	}
}
