/*
 * Builds a flat strip mesh from a list of MeshInfo cross-sections and installs it on the object's
 * MeshFilter and, if asked, on a convex MeshCollider. MakeMesh clears the buffers, then
 * SetFirstPoint writes the first right/left pair and makes a new Mesh. Each later entry adds a
 * pair plus two triangles that bridge it to the previous pair. The v texture coordinate grows with
 * the distance between centres, so the texture runs along the strip.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dralavel
{
	[RequireComponent(typeof(MeshFilter))]
	[RequireComponent(typeof(MeshRenderer))]
	[RequireComponent(typeof(MeshCollider))]
	public class MeshMaker : MonoBehaviour
	{
		MeshCollider meshCollider;
		MeshFilter meshFilter;
		MeshRenderer meshRenderer;

		protected Mesh mesh;
		protected int offset;
		protected float xoffset = 0f;
		protected List<Vector3> points = new List<Vector3>();
		protected List<Vector3> vertices = new List<Vector3>();
		protected List<Vector2> uvs = new List<Vector2>();
		protected List<int> centerTris = new List<int>();

		public Material centerMat;
	
		[SerializeField, Range(2f, 24f)] protected float uScrollSpeed = 12f; // メッシュテクスチャのスクロール速度
		protected bool isClockwise = true; // ラインの形状が時計回り
		protected float margin = 0.02f;

		public void UpdateDirect(bool isClockwise)
		{
			this.isClockwise = isClockwise;
		}
	
		void Awake()
		{
			meshCollider = GetComponent<MeshCollider>();
			meshFilter = GetComponent<MeshFilter>();
			meshRenderer = GetComponent<MeshRenderer>();
		}

		protected virtual void CreateMesh(MeshInfo MeshInfo)
		{
			// Relies on AddPoint having appended the new centre, so the last two points are the
			// ends of this segment.
			var start = points[points.Count - 2];
			var end   = points[points.Count - 1];
			
			vertices.Add(MeshInfo.Right);
			vertices.Add(MeshInfo.Left);

			// v grows by the segment length divided by uScrollSpeed; e.g. a 24-unit segment at
			// speed 12 adds 2.
			xoffset += ((end - start).magnitude / uScrollSpeed);

			// Clockwise puts u = 1 on the right edge and u = margin on the left; counter-clockwise
			// swaps them.
			if (isClockwise)
			{
				uvs.Add(new Vector2(1f, xoffset));
				uvs.Add(new Vector2(margin, xoffset));
			}
			else
			{
				uvs.Add(new Vector2(margin, xoffset));
				uvs.Add(new Vector2(1f, xoffset));
			}
			
			// 三角メッシュの作成
			centerTris.Add(offset);
			centerTris.Add(offset + 1);
			centerTris.Add(offset + 2);
			centerTris.Add(offset + 1);
			centerTris.Add(offset + 3);
			centerTris.Add(offset + 2);

			// The previous pair is offset (right) and offset+1 (left), and the new pair is
			// offset+2 and offset+3. With offset 0 the triangles are 0,1,2 and 1,3,2, and offset
			// then moves to 2.
			offset += 2;
		}

		protected virtual void SetFirstPoint(MeshInfo MeshInfo)
		{
			points.Add(MeshInfo.Pos);
			vertices.Add(MeshInfo.Right);
			vertices.Add(MeshInfo.Left);

			if (isClockwise)
			{
				uvs.Add(new Vector2(1f, 0f));
				uvs.Add(new Vector2(margin, 0f));
			}
			else
			{
				uvs.Add(new Vector2(margin, 0f));
				uvs.Add(new Vector2(1f, 0f));
			}
			
			// The mesh of an earlier MakeMesh (a pooled maker used again) is released first.
			if (mesh != null)
			{
				Destroy(mesh);
			}
			mesh = new Mesh();
		}

		void AddPoint(MeshInfo MeshInfo)
		{
			points.Add(MeshInfo.Pos);
			CreateMesh(MeshInfo);
		}
	
		// メッシュの始点情報のリセット
		void ResetMesh()
		{
			points.Clear();
			vertices.Clear();
			uvs.Clear();
			centerTris.Clear();
			xoffset = 0;
			offset = 0;
		}

		public MeshInfo MakeMesh(List<MeshInfo> MeshInfoList, bool hasCollider = true, float margin = 0.02f)
		{
			this.margin = margin;
			
			// An empty list throws here, and a single entry yields two vertices and no triangles.
			// The last entry processed is returned.
			var MeshInfo = MeshInfoList[0];
			ResetMesh();
			
			SetFirstPoint(MeshInfo);
			
			for (int i = 1, imax = MeshInfoList.Count; i < imax; i++)
			{
				MeshInfo = MeshInfoList[i];
				AddPoint(MeshInfo);
			}

			// Vertices are assigned before triangles, since the triangle indices must refer to
			// vertices the mesh already has.
			mesh.vertices = vertices.ToArray();
			mesh.uv = uvs.ToArray();
			mesh.triangles = centerTris.ToArray();

			meshFilter.sharedMesh = mesh;
			
			mesh.RecalculateBounds();
			// Normals come before tangents because tangents are computed from the normals and uvs.
			mesh.RecalculateNormals();
			mesh.RecalculateTangents();

			if (hasCollider)
			{
				ActivatePhysics();
			}
			else
			{
				meshCollider.enabled = false;
			}

			return MeshInfo;
		}

		public MeshInfo MakeMesh(List<MeshInfo> MeshInfoList, Material mat, bool hasCollider = true, float margin = 0.02f)
		{
			this.margin = margin;
			
			var MeshInfo = MeshInfoList[0];
			ResetMesh();
			
			SetFirstPoint(MeshInfo);
			
			for (int i = 1, imax = MeshInfoList.Count; i < imax; i++)
			{
				MeshInfo = MeshInfoList[i];
				AddPoint(MeshInfo);
			}

			mesh.vertices = vertices.ToArray();
			mesh.uv = uvs.ToArray();
			mesh.triangles = centerTris.ToArray();

			meshFilter.sharedMesh = mesh;
			meshRenderer.sharedMaterial = mat;
			
			mesh.RecalculateBounds();
			mesh.RecalculateNormals();
			mesh.RecalculateTangents();

			if (hasCollider)
			{
				ActivatePhysics();
			}
			else
			{
				meshCollider.enabled = false;
			}

			return MeshInfo;
		}

		void ActivatePhysics()
		{
			// The collider gets the same mesh object as the filter.
			meshCollider.sharedMesh = mesh;
			meshCollider.enabled = true;
			meshCollider.convex = true;
		}
	}
}
