/*
 * Exposes a static instance that plays sound through separate sources for music, ambient loops and
 * one-shot effects. It holds fixed clips for the button, error and popup sounds.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {

	public static AudioManager ins;	
	
	[SerializeField] AudioSource as_sfx;
	[SerializeField] AudioSource as_bgm;
	[SerializeField] AudioSource as_ambient;

	[SerializeField] AudioClip ac_btn;
	[SerializeField] AudioClip ac_error;
	[SerializeField] AudioClip ac_showPopup;

	void Awake() {
		
		// The first instance to wake keeps the slot; later instances leave it as it is.
		if (ins) return;
		ins = this;
	}

	// =====
	// For Bgm
	// =====
	public void SetBgm (AudioClip aClip, float volume) {

		as_bgm.clip = aClip;
		as_bgm.volume = volume;
		if (aClip == null) {
			
			as_bgm.Stop();
			as_bgm.enabled = false;
		}
		else if (as_bgm.clip != ac_btn && !as_bgm.isPlaying) {

			as_bgm.enabled = true;
			as_bgm.Play();
		}
	}
	public void SetAmbient (AudioClip aClip) {

		as_ambient.clip = aClip;
		if (aClip == null) {
			
			as_ambient.Stop();
			as_ambient.enabled = false;
		}
		else {
			as_ambient.enabled = true;
			as_ambient.Play();
		}
	}

	// =====
	// For SFX
	// =====
	public void Button () {

		as_sfx.PlayOneShot(ac_btn);
	}
	public void ShowPopup () {

		as_sfx.PlayOneShot(ac_showPopup);
	}
	public void Error() {

		as_sfx.PlayOneShot(ac_error);
	}

	public void Play(AudioClip ac) {
		
		as_sfx.PlayOneShot(ac);
	}
	public void Play(AudioClip ac, float volume, float pitch) {
		
		// Volume and pitch stay set on the shared effect source, so later one-shots also use them.
		as_sfx.volume = volume;
		as_sfx.pitch = pitch;
		as_sfx.PlayOneShot(ac);
	}
}
