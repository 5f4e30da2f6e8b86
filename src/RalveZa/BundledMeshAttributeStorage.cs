/*
 * On Awake, writes each stored normal and tangent array onto its mesh and uploads the mesh to the
 * GPU.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RalveZa;

namespace RalveZa
{
	public class BundledMeshAttributeStorage : MonoBehaviour
	{
		[Serializable]
		public class Storage
		{
			public Mesh mesh;
			public Vector3[] normals;
			public Vector4[] tangents;
		}

		public List <Storage> storages;

		public void Awake ()
		{
			foreach (var s in storages)
			{
				s.mesh.normals = s.normals;
				s.mesh.tangents = s.tangents;
				// Passing true marks the mesh no longer readable, so later script access to its
				// vertex data fails.
				s.mesh.UploadMeshData (true);
			}
		}

	}
}
