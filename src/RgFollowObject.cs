/*
 * Eases a mesh toward a rigidbody's pose every frame. After a delayed call, the mesh is unparented
 * and snapped to the body, and LeanTween reparents it to tr 3 seconds later.
 */
using UnityEngine;

public class RgFollowObject : MonoBehaviour {

	[SerializeField] private Transform tr;
	[SerializeField] private Rigidbody rg;
	[SerializeField] private Transform meshTr;

	void OnEnable () {

		Utility.ins.DelayCall(1, ()=> {
		
			meshTr.SetParent(null);
			meshTr.position = rg.position;
			meshTr.rotation = rg.rotation;
			LeanTween.delayedCall(3f, ()=> {meshTr.SetParent(tr);});
		});
	}
	void Update () {

		// At 60 fps the factor is 0.5, so each frame closes half the remaining gap.
		meshTr.position = Vector3.Lerp(meshTr.position, rg.position, Time.deltaTime*30);
		meshTr.rotation = Quaternion.Lerp(meshTr.rotation, rg.rotation, Time.deltaTime*30);
	}
}
