/*
 * Rotates the object every frame by angSpeed degrees per second. If randomizing is on, each enable
 * replaces angSpeed with a random vector no longer than its first magnitude.
 */
using UnityEngine;

public class JAniRotation : MonoBehaviour {

	[SerializeField] private Vector3 angSpeed;
	[SerializeField] private bool isRandomizeOnEnable;
	private Transform tr;
	private float mag;

	void Awake () {

		tr = transform;
		mag = angSpeed.magnitude;
	}

	void OnEnable () {

		if (isRandomizeOnEnable) angSpeed = Random.insideUnitSphere*mag;
	}

	void Update () {

		tr.rotation *= Quaternion.Euler(angSpeed*Time.deltaTime);
	}
}
