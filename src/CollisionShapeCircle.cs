/*
 * Puts a renderable fan or circle mesh from the base class on this object, using the radius and
 * angle from the first SetMesh call.
 */
using UnityEngine;

public class CollisionShapeCircle : CollisionShapeBase 
{
    public bool updatePosition = true;

    private float _r = 1f;
    private float _angle = 360f;

	// Use this for initialization
	void Start () 
    {
        
	}
    public void SetMesh(float r, float angle)
    {
        // Only the first call builds anything; once _mesh is set, later calls are ignored.
        if (_mesh == null)
        {
            _r = r;
            _angle = angle;

            // A zero angle means a full circle.
            if (_angle == 0f)
            {
                _angle = 360f;
            }

            _mesh = CreateCircleMesh(_r, _angle, 1f);

            MeshFilter mf;
            mf = gameObject.AddComponent<MeshFilter>();
            mf.mesh = _mesh;

            MeshRenderer mr;
            mr = gameObject.AddComponent<MeshRenderer>();
            mr.material = _material;
        }
        
    }

}
