/*
 * Steps the Animator by hand, in batches of at least updateInterval seconds.
 */
using UnityEngine;

public class AnimatorUpdator : MonoBehaviour {

	[SerializeField] private float updateInterval = .033f;
	/// <summary>
	/// Because t starts at 1, the first frame steps the animator at once.
	/// </summary>
	private float t = 1, delT;
	private Animator anim;

	void Start () {
		anim = GetComponent<Animator>();
		delT = Time.fixedDeltaTime;
	}

	void Update () {
		var delT = Time.deltaTime;
		t += delT;
		if (t < updateInterval) return;
		anim.Update(t);
		t = 0;
	}
}
