/*
 * Builds flat meshes in the XZ plane around the local origin for subclasses to use: a fan sector
 * spread evenly on both sides of +Z, and a rectangle that extends from the origin along +Z. Both
 * methods recalculate normals and return a new mesh; the public mesh and material fields are left
 * for subclasses to fill.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollisionShapeBase : MonoBehaviour 
{
    public Mesh _mesh;
    public Material _material;
	// Use this for initialization
	void Start () 
    {

	}

    // create a fan sector mesh
    protected Mesh CreateCircleMesh(float radius, float angle, float step = 1f)
    {
        Mesh mesh = new Mesh();

        // A negative angle gives the same sector as its magnitude.
        angle = Mathf.Abs(angle);

        // Limit step to angle
        if (angle < step) 
        {
            // A sector narrower than one step still gets its two edge points.
            step = angle;
        }

        List<Vector3> points = new List<Vector3>();
        List<int> indices = new List<int>();

        Vector3 center = Vector3.zero;
        // Add 0.0f of angle
        points.Add(center);

        // Caculate the points
        for (float currAngle = -angle / 2.0f; currAngle <= angle / 2.0f; currAngle += step)
        {
            Quaternion quat = Quaternion.Euler(0.0f, currAngle, 0.0f);
            Vector3 dist = quat * Vector3.forward;
            dist.Normalize();

            Vector3 vert = center + radius * dist;
            points.Add(vert);
        }
        mesh.vertices = points.ToArray();
        
        // Caculate the face indices
        for (int loop = 1; loop < points.Count - 1; loop++) 
        {
            indices.Add(0);
            indices.Add(loop);
            indices.Add(loop + 1);
        }
        mesh.triangles = indices.ToArray();

        mesh.RecalculateNormals();

        return mesh;
    }

	// Create a rectangle plane mesh
	protected Mesh CreateRectMesh(float w, float len)
	{
        // Cross(forward, up) is (-1,0,0), so begin1 sits at x=+w/2 and begin2 at x=-w/2; w=2,
        // len=3 gives (1,0,0), (-1,0,0), (1,0,3), (-1,0,3).
        Vector3 objRight = Vector3.Cross(Vector3.forward, Vector3.up);
        objRight.Normalize();

        Vector3 begin1 = -objRight * 0.5f * w;
        Vector3 begin2 = objRight * 0.5f * w;
         
        Vector3 end1 = begin1 + Vector3.forward * len;
        Vector3 end2 = begin2 + Vector3.forward * len;
        
        Mesh mesh = new Mesh();

        Vector3[] Vertices = new Vector3[4] { begin1, begin2, end1, end2 };
        // Two triangles share the diagonal from vertex 0 to vertex 3 and together cover the quad.
        int[] indices = new int[] { 0, 3, 2, 0, 1, 3 };


        mesh.vertices = Vertices;
        mesh.triangles = indices;
        mesh.RecalculateNormals();

        return mesh;
	}
}
