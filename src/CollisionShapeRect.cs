/*
 * Creates a mesh once through CreateRectMesh from the given width and length, then attaches it to
 * this object with a MeshFilter and a MeshRenderer using the base _material.
 */
using UnityEngine;

public class CollisionShapeRect : CollisionShapeBase {

    public bool updatePosition=true;
	public float _width=1f;
	
	public float _length=2f;

	public CollisionShapeRect(){
		
	}
	void Start () {
	
	}

	public void SetMesh(float w,float l) {
		if (_mesh == null){
			_width = w;
			_length = l;
			_mesh = CreateRectMesh(_width, _length);			
			
			MeshFilter filter = gameObject.AddComponent<MeshFilter>();
			filter.mesh = _mesh;
			
			MeshRenderer meshRenderer = gameObject.AddComponent<MeshRenderer>();
			meshRenderer.material = _material;
		}

	}
}
