/*
 * Plays a random clip from the list through the audio manager whenever the object is enabled.
 */
using UnityEngine;

public class AudioPlayOnEnable : MonoBehaviour {

	[SerializeField] private AudioClip[] aClips;
	private int aClipLength;

	void Awake () {

		aClipLength = aClips.Length;
	}
	void OnEnable () {

		AudioManager.ins.Play(aClips[Random.Range(0, aClipLength)]);
	}
}
