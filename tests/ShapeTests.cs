/*
 * Builds the mesh of a circular-sector shape and of a rectangle, checking the vertices, the
 * triangles, that every normal points up, and that repeated SetMesh calls leave one MeshFilter and
 * one MeshRenderer with the given material.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShapeTests : EngineTest
{
    private static void Up(Mesh mesh)
    {
        Assert.All(mesh.normals, n => Near(new Vector3(0f, 1f, 0f), n));
    }

    [Fact]
    public void CollisionShape_SetMesh_adds_the_fan_or_rectangle_mesh_and_a_renderer_once()
    {
        Material material = new Material();
        CollisionShapeCircle circle = new GameObject("Circle").AddComponent<CollisionShapeCircle>();
        circle._material = material;
        CollisionShapeRect rect = new GameObject("Rect").AddComponent<CollisionShapeRect>();
        rect._material = material;

        circle.SetMesh(2f, 90f);
        rect.SetMesh(2f, 3f);
        circle.SetMesh(5f, 0f);
        rect.SetMesh(4f, 5f);

        Mesh fan = circle.GetComponent<MeshFilter>().mesh;
        // The asserted sizes are those of the first calls. The fan is the centre plus 91 rim
        // points, one per degree over 90 degrees, at radius 2 from 135 to 45 degrees measured from
        // +x; its 90 triangles give 270 indices.
        Assert.Equal(92, fan.vertices.Length);
        Near(new Vector3(-1.4142f, 0f, 1.4142f), fan.vertices[1]);
        Near(new Vector3(1.4142f, 0f, 1.4142f), fan.vertices[91]);
        Assert.Equal(new[] { 0, 1, 2, 0, 2, 3 }, fan.triangles.Take(6));
        Assert.Equal(270, fan.triangles.Length);
        Up(fan);

        Mesh plane = rect.GetComponent<MeshFilter>().mesh;
        // The rectangle is 2 wide, centred on x, and runs 3 along z.
        Assert.Equal(new[] { new Vector3(1f, 0f, 0f), new Vector3(-1f, 0f, 0f), new Vector3(1f, 0f, 3f), new Vector3(-1f, 0f, 3f) }, plane.vertices);
        Assert.Equal(new[] { 0, 3, 2, 0, 1, 3 }, plane.triangles);
        Up(plane);

        foreach (GameObject go in new[] { circle.gameObject, rect.gameObject })
        {
            Assert.Single(go.transform.GetComponents<MeshFilter>());
            Assert.Same(material, Assert.Single(go.transform.GetComponents<MeshRenderer>()).material);
        }
    }
}
