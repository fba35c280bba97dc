using UnityEngine;

public class UiAniFadeInAndOut : MonoBehaviour {

    CanvasRenderer cr;
    [SerializeField]
    public AnimationCurve alphaCurve;
    float t;
	// Use this for initialization
	void Awake () {
        cr = GetComponent<CanvasRenderer>();
	}
	

	// Update is called once per frame
	void Update () {
        t += Time.deltaTime * speedFactor;
        // Repeat wraps t into 0..1, so the alpha curve loops forever at speedFactor cycles per
        // second.
        t = Mathf.Repeat(t, 1f);
        cr.SetAlpha(alphaCurve.Evaluate(t));
	}

    public float speedFactor = 1;
}
