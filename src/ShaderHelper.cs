/*
 * Looks up the _Color and _TintColor shader property IDs once, in Awake.
 */
using UnityEngine;

public class ShaderHelper : MonoBehaviour
{
	public static ShaderHelper ins;
	public int color;
	public int tintColor;
	void Awake()
	{
		ins = this;
		color = Shader.PropertyToID("_Color");
		tintColor = Shader.PropertyToID("_TintColor");
	}
}
