/*
 * Scrolls a texture offset on this renderer's own material instance. The offset moves by offset
 * each second and keeps adding up across frames.
 */
using UnityEngine;

public class JAniUV : MonoBehaviour {

	[SerializeField] private Vector2 offset;
	[SerializeField] private string property = "_MainTex";
	private Material mat;
	private Vector2 offset_;
	private int id;

	void Awake () {

		id = Shader.PropertyToID(property);
		mat = GetComponent<Renderer>().material;
	}

	void Update () {

		offset_ += offset*Time.deltaTime;
		mat.SetTextureOffset(id, offset_);
	}
}
