/*
 * Builds flat procedural meshes that lie in the XZ plane at y = 0, using Unity's Mesh API. Three
 * methods share one routine. It lays out a (widthSegments+1) × (heightSegments+1) vertex grid
 * centered on the origin, with UVs from 0 to 1, and splits each cell into two triangles. Two of
 * them wrap the mesh in a new GameObject with a MeshFilter and MeshRenderer, and one returns the
 * bare Mesh. The other two build rectangular frames from quads: a lone border ring centered on the
 * origin, and a border with inner divider strips for a tile grid anchored at the origin and
 * extending along +x and -z.
 */
using UnityEngine;

namespace RalveZa {
	public static class MeshTools {

		/// <summary>
		/// Creates a plane object with a mesh for the given criteria.
		/// </summary>
		/// <param name="width">The width of the mesh.</param>
		/// <param name="height">The height of the mesh.</param>
		/// <param name="widthSegments">The desired number of subdivisions in the X direction.</param>
		/// <param name="heightSegments">The desired number of subdivisions in the Z direction.</param>
		public static GameObject makePlane(float width, float height, int widthSegments, int heightSegments)
		{
			// heightSegments counts subdivisions along Z; the plane has no extent in Y.
			int depthSegments = heightSegments;
			
			// Each direction has one more vertex than segments. For example, widthSegments 2 and
			// heightSegments 1 give wp 3 and dp 2, so 6 vertices and 2 × 1 × 6 = 12 triangle
			// indices (4 triangles).
			int wp = widthSegments + 1;
			int dp = depthSegments + 1;
			
			int numTriangles = widthSegments * depthSegments * 6;
			int numVertices = wp * dp;
			
			Vector3[] vertices = new Vector3[numVertices];
			Vector2[] uv = new Vector2[numVertices];
			int[] triangles = new int[numTriangles];
			
			int index = 0;
			// Both segment counts must be positive, because the UV factors and spacing divide by
			// them.
			float uvFactorX = 1.0f/widthSegments;
			float uvFactorY = 1.0f/depthSegments;
			float scaleX = width/widthSegments;
			float scaleY = height/depthSegments;
			
			GameObject go = new GameObject("bingbongboing");
			Mesh mesh = new Mesh();
			MeshFilter filter = (MeshFilter)go.AddComponent( typeof( MeshFilter ) );
			MeshRenderer renderer = (MeshRenderer)go.AddComponent( typeof( MeshRenderer ) );
			// Only makePlane turns off shadow casting and receiving; the other GameObject builders
			// keep the renderer defaults.
			renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
			renderer.receiveShadows = false;
			
			// Rows are filled in order, so the vertex at column x, row z lands at index z*wp + x,
			// which the triangle loop relies on. Subtracting half the size centers the plane, so x
			// runs from -width/2 to +width/2.
			for (float z = 0.0f; z < dp; z++)
			{
				for (float x = 0.0f; x < wp; x++)
				{
					vertices[index] = new Vector3(x * scaleX - width/2f, 0.0f, z * scaleY - height/2f);
					uv[index++] = new Vector2(x * uvFactorX, z * uvFactorY);
			    }
			}			
			
			index = 0;
			for (int z = 0; z < depthSegments; z++)
			{
				for (int x = 0; x < widthSegments; x++)
				{
					// Each cell gets two triangles that share the diagonal from (x, z+1) to (x+1,
					// z). With wp 3, cell (0,0) yields 0,3,1 and 3,4,1.
					triangles[index] = (z * wp) + x;
 		  			triangles[index + 1] = ((z + 1) * wp) + x;
					triangles[index + 2] = (z * wp) + x + 1;
					triangles[index + 3] = ((z + 1) * wp) + x;
					triangles[index + 4] = ((z + 1) * wp) + x + 1;
					triangles[index + 5] = (z * wp) + x + 1;
					index += 6;
			  	}
			}
			
			// Vertices are assigned before triangles because Unity rejects triangle indices beyond
			// the current vertex count.
			mesh.vertices = vertices;
			mesh.triangles = triangles;
			mesh.uv = uv;
			mesh.RecalculateNormals();
			filter.mesh = mesh;
			
			return go;
		}

		/// <summary>
		/// Builds the same vertices, UVs and triangles as makePlane, but leaves the renderer's
		/// shadow settings untouched.
		/// </summary>
		public static GameObject makeZPlane(float width, float height, int widthSegments, int heightSegments)
		{
			int depthSegments = heightSegments;
			
			int wp = widthSegments + 1;
			int dp = depthSegments + 1;
			
			int numTriangles = widthSegments * depthSegments * 6;
			int numVertices = wp * dp;
			
			Vector3[] vertices = new Vector3[numVertices];
			Vector2[] uv = new Vector2[numVertices];
			int[] triangles = new int[numTriangles];
			
			int index = 0;
			float uvFactorX = 1.0f/widthSegments;
			float uvFactorY = 1.0f/depthSegments;
			float scaleX = width/widthSegments;
			float scaleY = height/depthSegments;
			
			GameObject go = new GameObject("bingbongboing");
			Mesh mesh = new Mesh();
			MeshFilter filter = (MeshFilter)go.AddComponent( typeof( MeshFilter ) );
			go.AddComponent( typeof( MeshRenderer ) );
			
			for (float z = 0.0f; z < dp; z++)
			{
				for (float x = 0.0f; x < wp; x++)
				{
					vertices[index] = new Vector3(x * scaleX - width/2f, 0.0f, z * scaleY - height/2f);
					uv[index++] = new Vector2(x * uvFactorX, z * uvFactorY);
			    }
			}			
			
			index = 0;
			for (int z = 0; z < depthSegments; z++)
			{
				for (int x = 0; x < widthSegments; x++)
				{
					triangles[index] = (z * wp) + x;
 		  			triangles[index + 1] = ((z + 1) * wp) + x;
					triangles[index + 2] = (z * wp) + x + 1;
					triangles[index + 3] = ((z + 1) * wp) + x;
					triangles[index + 4] = ((z + 1) * wp) + x + 1;
					triangles[index + 5] = (z * wp) + x + 1;
					index += 6;
			  	}
			}
			
			mesh.vertices = vertices;
			mesh.triangles = triangles;
			mesh.uv = uv;
			mesh.RecalculateNormals();
			filter.mesh = mesh;
			
			return go;
		}

        /// <summary>
        /// Uses the same vertex and triangle layout as makePlane but returns only the Mesh, so the
        /// caller must attach it to a MeshFilter.
        /// </summary>
        public static Mesh makeQuad(float width, float height, int widthSegments, int heightSegments)
        {
            int depthSegments = heightSegments;
            
            int wp = widthSegments + 1;
            int dp = depthSegments + 1;
            
            int numTriangles = widthSegments * depthSegments * 6;
            int numVertices = wp * dp;
            
            Vector3[] vertices = new Vector3[numVertices];
            Vector2[] uv = new Vector2[numVertices];
            int[] triangles = new int[numTriangles];
            
            int index = 0;
            float uvFactorX = 1.0f/widthSegments;
            float uvFactorY = 1.0f/depthSegments;
            float scaleX = width/widthSegments;
            float scaleY = height/depthSegments;
            
            for (float z = 0.0f; z < dp; z++)
            {
                for (float x = 0.0f; x < wp; x++)
                {
                    vertices[index] = new Vector3(x * scaleX - width/2f, 0.0f, z * scaleY - height/2f);
                    uv[index++] = new Vector2(x * uvFactorX, z * uvFactorY);
                }
            }           
            
            index = 0;
            for (int z = 0; z < depthSegments; z++)
            {
                for (int x = 0; x < widthSegments; x++)
                {
                    triangles[index] = (z * wp) + x;
                    triangles[index + 1] = ((z + 1) * wp) + x;
                    triangles[index + 2] = (z * wp) + x + 1;
                    triangles[index + 3] = ((z + 1) * wp) + x;
                    triangles[index + 4] = ((z + 1) * wp) + x + 1;
                    triangles[index + 5] = (z * wp) + x + 1;
                    index += 6;
                }
            }

            Mesh mesh = new Mesh();
            mesh.vertices = vertices;
            mesh.triangles = triangles;
            mesh.uv = uv;
            mesh.RecalculateNormals();
            
            return mesh;
        }

		/// <summary>
		/// Builds a ring from an outer rectangle, tileHorLen by tileVerLen and centered on the
		/// origin, and an inner rectangle inset by edgeWidth on every side, joined by four quads.
		/// No UVs are set.
		/// </summary>
		public static Mesh makeEdge(float tileHorLen, float tileVerLen, float edgeWidth)
		{
			int nTriangles = 3 * 8;
			int nVerticies = 8;

			Vector3[] vertices = new Vector3[nVerticies];
			int[] triangles = new int[nTriangles];

			float hHor = 0.5f * tileHorLen;
			float hVer = 0.5f * tileVerLen;
			// Even indices are outer corners and each following odd index is its inset inner
			// corner, walking top-left, top-right, bottom-right, bottom-left.
			vertices[0] = new Vector3 (-hHor, 0.0f, hVer);
			vertices[1] = new Vector3 (-hHor + edgeWidth, 0.0f, hVer - edgeWidth);
			vertices[2] = new Vector3 (hHor, 0.0f, hVer);
			vertices[3] = new Vector3 (hHor - edgeWidth, 0.0f, hVer - edgeWidth);
			vertices[4] = new Vector3 (hHor, 0.0f, -hVer);
			vertices[5] = new Vector3 (hHor - edgeWidth, 0.0f, -hVer + edgeWidth);
			vertices[6] = new Vector3 (-hHor, 0.0f, -hVer);
			vertices[7] = new Vector3 (-hHor + edgeWidth, 0.0f, -hVer + edgeWidth);
			
			int index = 0;
			// Each pass joins corner pair i, i+1 to the next pair. The % 8 wraps the last pass (i
			// = 6) back to vertices 0 and 1, so the ring closes. Four passes of 6 indices fill all
			// 24 slots.
			for (int i = 0; i < 8; i += 2)
			{
				triangles[index] = i;
				triangles[index + 1] = (i + 2) % 8;
				triangles[index + 2] = (i + 1) % 8;
				triangles[index + 3] = (i + 1) % 8;
				triangles[index + 4] = (i + 2) % 8;
				triangles[index + 5] = (i + 3) % 8;

				index += 6;
			}

			Mesh mesh = new Mesh();
			mesh.vertices = vertices;
			mesh.triangles = triangles;
			mesh.RecalculateNormals();

			return mesh;
		}

		public static GameObject makeGrid(int rows, int colums, float tileLength, float edgeWidth)
		{
			// nTriangles is an index count. For rows 2 and colums 3 there are 8 frame triangles, 2
			// vertical strips giving 4, and 3 horizontal bars giving 6, so 3 × 18 = 54 indices and
			// 8 + 8 + 12 = 28 vertices.
			int nTriangles = 3 * (8 + (2 * (colums - 1) + 2 * (rows - 1) * colums));
			int nBSquareVert = 8;
			int nVerticalVert = (4 * (colums - 1));
			int nHorisontalVert = (4 * (rows - 1) * colums);
			int nVerticies = nBSquareVert + nVerticalVert + nHorisontalVert;

			Vector3[] vertices = new Vector3[nVerticies];
			int[] triangles = new int[nTriangles];

			GameObject go = new GameObject("grid");
			Mesh mesh = new Mesh();
			MeshFilter filter = (MeshFilter)go.AddComponent( typeof( MeshFilter ) );
			go.AddComponent( typeof( MeshRenderer ) );
			
			// Generate bounding square vertices.
			vertices[0] = new Vector3(0.0f, 0.0f, 0.0f);
			// The frame uses makeEdge's order of even outer and odd inner corners, but its outer
			// top-left corner sits at the origin and the frame spans colums*tileLength along +x
			// and rows*tileLength along -z.
			vertices[1] = new Vector3(edgeWidth, 0.0f, -edgeWidth);
			vertices[2] = new Vector3(colums * tileLength, 0.0f, 0.0f);
			vertices[3] = new Vector3(colums * tileLength - edgeWidth, 0.0f, -edgeWidth);
			vertices[4] = new Vector3(colums * tileLength, 0.0f, -(rows * tileLength));
			vertices[5] = new Vector3(colums * tileLength - edgeWidth, 0.0f, -(rows * tileLength) + edgeWidth);
			vertices[6] = new Vector3(0.0f, 0.0f, -(rows * tileLength));
			vertices[7] = new Vector3(edgeWidth, 0.0f, -(rows * tileLength) + edgeWidth);

			int index = 0;
			// Uses the same ring-closing wrap as makeEdge, filling the first 24 indices.
			for (int i = 0; i < 8; i += 2)
			{
				triangles[index] = i;
				triangles[index + 1] = (i + 2) % 8;
				triangles[index + 2] = (i + 1) % 8;
				triangles[index + 3] = (i + 1) % 8;
				triangles[index + 4] = (i + 2) % 8;
				triangles[index + 5] = (i + 3) % 8;

				index += 6;
			}

			// Generate vertical vertices.
			int vertIndex = 8;
			// Each inner column line i gets a strip 2*edgeWidth wide, centered on x =
			// i*tileLength. It spans only between the frame's inner edges, so it doesn't overlap
			// the border.
			for (int i = 1; i < colums; ++i)
			{
				vertices[vertIndex] = new Vector3(i * tileLength - edgeWidth, 0.0f, -(rows * tileLength) + edgeWidth);
				vertices[vertIndex + 1] = new Vector3(i * tileLength + edgeWidth, 0.0f, -(rows * tileLength) + edgeWidth);
				vertices[vertIndex + 2] = new Vector3(i * tileLength + edgeWidth, 0.0f, -edgeWidth);
				vertices[vertIndex + 3] = new Vector3(i * tileLength - edgeWidth, 0.0f, -edgeWidth);
				
				vertIndex += 4;
			}

			// Strip i's four vertices start at 8 + 4*i, in the order filled above. Each quad is
			// split along its diagonal from corner 0 to corner 2.
			for (int i = 0; i < colums - 1; ++i)
			{
				triangles[index] = nBSquareVert + 4 * i;
				triangles[index + 1] = nBSquareVert + (4 * i + 2);
				triangles[index + 2] = nBSquareVert + (4 * i + 1);
				triangles[index + 3] = nBSquareVert + 4 * i;
				triangles[index + 4] = nBSquareVert + (4 * i + 3);
				triangles[index + 5] = nBSquareVert + (4 * i + 2);
				
				index += 6;
			}
			
			// Generate horizontal vertices.
			for (int i = 1; i < rows; ++i)
			{
				// Bars are built per cell, running from j*tileLength + edgeWidth to
				// (j+1)*tileLength - edgeWidth. They end at the vertical strips' and the frame's
				// inner edges instead of crossing them, and are 2*edgeWidth thick around z =
				// -i*tileLength.
				for (int j = 0; j < colums; ++j)
				{
					vertices[vertIndex] = new Vector3(j * tileLength + edgeWidth, 0.0f, -(i * tileLength) + edgeWidth);
					vertices[vertIndex + 1] = new Vector3(j * tileLength + edgeWidth, 0.0f, -(i * tileLength) - edgeWidth);
					vertices[vertIndex + 2] = new Vector3((j + 1) * tileLength - edgeWidth, 0.0f, -(i * tileLength) - edgeWidth);
					vertices[vertIndex + 3] = new Vector3((j + 1) * tileLength - edgeWidth, 0.0f, -(i * tileLength) + edgeWidth);

					vertIndex += 4;
				}
			}

			// Bar i's vertices come after the frame and all vertical strip vertices, at 8 +
			// nVerticalVert + 4*i, matching the order the nested loop above wrote them.
			for (int i = 0; i < (rows - 1) * colums; ++i)
			{
				triangles[index] = nBSquareVert + nVerticalVert + 4 * i;
				triangles[index + 1] = nBSquareVert + nVerticalVert + (4 * i + 2);
				triangles[index + 2] = nBSquareVert + nVerticalVert + (4 * i + 1);
				triangles[index + 3] = nBSquareVert + nVerticalVert + 4 * i;
				triangles[index + 4] = nBSquareVert + nVerticalVert + (4 * i + 3);
				triangles[index + 5] = nBSquareVert + nVerticalVert + (4 * i + 2);

				index += 6;
			}
			// The grid mesh gets no UVs; normals come only from RecalculateNormals.
			mesh.vertices = vertices;
			mesh.triangles = triangles;
			mesh.RecalculateNormals();
			filter.mesh = mesh;

			return go;
		}
	}
}
