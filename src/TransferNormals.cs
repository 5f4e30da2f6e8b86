using System
    .Collections;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

// Transfers the normals from the primary Mesh to the following list of leafQuads
public class TransferNormals : MonoBehaviour
{
    [SerializeField]
    private MeshFilter       primaryMesh;
    [SerializeField]
    private List<MeshFilter> leafQuads;

    [SerializeField]
    private bool realTimeUpdate;
    [SerializeField, Range(0, 1)]
    private float blendNormals = 0.5f;

    private void OnEnable()
    {
        DoTransfer();
    }

    private void Update()
    {
        // don't update when not in the editor (would be a waste of frame time)
        if ( !Application.isEditor )
        {
            // Outside the editor this turns realTimeUpdate off for good, so setting it again at
            // runtime has no effect.
            realTimeUpdate = false;
        }
        if ( realTimeUpdate )
        {
            DoTransfer();
        }
    }

    /// <summary>
    /// Actually performs the normal transfer
    /// </summary>
    public void DoTransfer()
    {
        // bail if we haven't been configured properly
        if ( primaryMesh == null || leafQuads == null || leafQuads.Count == 0 )
        {
            // Each quad must have a mesh with at least one triangle; an empty one would throw when
            // triangles are indexed below.
            return;
        }

        foreach ( MeshFilter mf in leafQuads )
        {
            // find the normal that is closest to this vertex
            Transform leafTransform = mf.GetComponent<Transform>();
            Vector3 normalOnMesh = NearestWorldSpaceNormalOnPrimaryMesh( leafTransform.position );
            // convert that normal from world space to local space
            Vector3 normalInLocalSpace = leafTransform.InverseTransformDirection( normalOnMesh );

            // calculate our normal as the typical face normal -- in some cases there may be more
            // than 3 vertexes in this mesh
            Vector3 p1 = (mf.mesh.vertices[mf.mesh.triangles[1]] - mf.mesh.vertices[mf.mesh.triangles[0]]).normalized;
            // The face normal comes from the first triangle only, so all later triangles are
            // assumed to be coplanar with it.
            Vector3 p2 = (mf.mesh.vertices[mf.mesh.triangles[2]] - mf.mesh.vertices[mf.mesh.triangles[0]]).normalized;
            Vector3 leafNormal = Vector3.Cross( p1, p2 );

            // blend the nearest normal with the actual normal
            Vector3 newNormal = Vector3.Slerp( leafNormal, normalInLocalSpace, blendNormals ).normalized;

            // set the normal data
            Vector3[] normalList = new Vector3[mf.mesh.vertexCount];
            // Every vertex gets the same normal, so the quad shades flat with the blended
            // direction.
            for ( int i = 0 ; i < mf.mesh.vertexCount ; ++i )
            {
                normalList[i] = newNormal;
            }
            mf.mesh.normals = normalList;
        }
    }

    // we do this in world space so it doesn't matter that the parent objects to the
    // leaf quads may not be orthogonal... the whole idea here is to get an amazing
    // normals to "fake" the mapping of tiny details onto large detail
    private Vector3 NearestWorldSpaceNormalOnPrimaryMesh( Vector3 worldSpacePosition )
    {
        // convert input space to local space
        Vector3 localSpacePosition = primaryMesh.GetComponent<Transform>().InverseTransformPoint( worldSpacePosition );

        // track our minimums as we iterate over primaryMesh's vertexes
        float shortestMagnitude = float.PositiveInfinity;
        // Returned when the primary mesh has no vertices.
        Vector3 shortestNormal = Vector3.up;

        // for each vertex on primaryMesh
        for ( int i = 0 ; i < primaryMesh.mesh.vertexCount ; ++i )
        {
            // calculate the distance in the Mesh's local space between
            // this vertex and our input position
            float vertexMagnitude = (primaryMesh.mesh.vertices[i] - localSpacePosition).sqrMagnitude;

            // if this is smaller than the smallest, update the local minimum
            if ( vertexMagnitude < shortestMagnitude )
            {
                shortestMagnitude = vertexMagnitude;

                // Distance is measured in the mesh's local space, so non-uniform scale can pick a
                // vertex that is not the closest in world space.
                shortestNormal = primaryMesh.mesh.normals[i];
            }
        }

        // return our found closest normal
        return primaryMesh.GetComponent<Transform>().TransformDirection( shortestNormal );
    }
}
