using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AfterImage : MonoBehaviour {

	[SerializeField] private Character character;
	[SerializeField] private Material afterImgMat;
	private List<GameObject> afterImgs = new List<GameObject>();
	private float lastSstartTime;

	public void StartIt () {

		// Calls within one second of the previous start are ignored, so repeated triggers do not
		// restart the trail.
		if (Time.time < lastSstartTime + 1f) return;
		lastSstartTime = Time.time;
		StopIt();
		StartCoroutine("IEnum_afterImg");
	}
	public void StopIt () {

		// Cancelling the fades also drops their Destroy callbacks, so the loop below must destroy
		// every snapshot itself, with the mesh and material made for it.
		LeanTween.cancel(gameObject);
		StopCoroutine("IEnum_afterImg");
		for (int i = 0; i < afterImgs.Count; i++) {

			if (afterImgs[i]) { Destroy(afterImgs[i].GetComponent<MeshFilter>().mesh); Destroy(afterImgs[i].GetComponent<MeshRenderer>().material); }
			Destroy(afterImgs[i].gameObject);
		}
		afterImgs.Clear();
	}
	private IEnumerator IEnum_afterImg () {

		float t = 0f;
		while(true) {

			// Takes a snapshot of every active skin about every 0.05 s of unscaled time, roughly
			// 20 per second.
			if (t > .05f) {
				
				t = 0f;
				for(int i = 0; i < character.activeSkins.Count; i++) {

					Mesh mesh = new Mesh();
					character.activeSkins[i].BakeMesh(mesh);
					GameObject go = new GameObject();
					Transform tr = go.transform;
					go.AddComponent<MeshFilter>().mesh = mesh;
					var meshRen = go.AddComponent<MeshRenderer>();
					meshRen.material = new Material(afterImgMat);
					meshRen.material.SetTexture("_MainTex", character.activeSkins[i].material.GetTexture("_MainTex"));
					tr.position = character.meshRoot.position;
					tr.rotation = character.meshRoot.rotation*Quaternion.Euler(90f, 0f, 0f);
					afterImgs.Add(go);

					// Fades alpha from 1 to 0 over 0.5 s regardless of time scale, then destroys
					// the snapshot, its mesh and its material, and drops it from the list.
					LeanTween.value(gameObject, t0 => {

						meshRen.material.SetColor("_Color", Color.Lerp(new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 0f), t0));
					
					}, 0f, 1f, .5f).setIgnoreTimeScale(true).setOnComplete(()=> {
						
						Destroy(mesh);
						Destroy(meshRen.material);
						Destroy(go);
						afterImgs.Remove(go);
					});
				}
			}
			t += Time.unscaledDeltaTime;
			yield return null;

		}
	}
}
