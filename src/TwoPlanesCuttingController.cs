/*
 * Feeds two cutting planes to a slicing shader. Every frame, in edit mode as well, each plane's
 * world position and its local -Z direction in world space are written to every renderer material
 * that uses Custom/HalfLambertVCLMSliced.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TwoPlanesCuttingController : MonoBehaviour {

	public GameObject plane1;
	public GameObject plane2;
	
	private Material mat;
	public Vector3 normal1;
	public Vector3 position1;
	public Vector3 normal2;
	public Vector3 position2;
    public Renderer rend;
    public Material material;
	// Use this for initialization
	void Start () {
        // rend is replaced here with this object's own Renderer, whatever the inspector held.
        rend = GetComponent<Renderer>();
		UpdateShaderProperties();
	}

	// Update is called once per frame
	void Update () {
		UpdateShaderProperties();
	}

	void UpdateShaderProperties () {
        // Reassigned only when changed: the instances made by reading materials are kept.
        if (mat != material)
            rend.material = mat = material;
        // TransformVector applies rotation and scale, so the normal is not unit length when a
        // plane object is scaled.
        normal1 = plane1.transform.TransformVector(new Vector3(0, 0, -1));
		normal2 = plane2.transform.TransformVector(new Vector3(0, 0, -1));
		
		position1 = plane1.transform.position;
		position2 = plane2.transform.position;
		
        for(int index = 0; index < rend.materials.Length; index++) {
		    if (rend.materials[index].shader.name == "Custom/HalfLambertVCLMSliced") {
			    rend.materials[index].SetVector("_Plane1Normal", normal1);
			    rend.materials[index].SetVector("_Plane1Position", position1);
			    rend.materials[index].SetVector("_Plane2Normal", normal2);
			    rend.materials[index].SetVector("_Plane2Position", position2);
            }
        }
	}
}
