/*
 * Play starts the sound only when the check component is enabled. It keeps this object active for
 * the clip length plus 0.1 seconds, after which Update deactivates it.
 */
using UnityEngine;

public class BellDisableer : MonoBehaviour {

	public UIPlaySound check;
	public AudioSource sound;
	[System.NonSerialized]
	public float stopTimer = 0.0f;

	// Update is called once per frame
	void Update () {
		if (stopTimer > 0.0f) {
			stopTimer -= Time.deltaTime;
			if (stopTimer < 0.0f) {
				stopTimer = 0.0f;
				this.gameObject.SetActive(false);
			}
		}	
	}

	public void Play() {
		if (check.enabled) {
			stopTimer = sound.clip.length + 0.1f;
			this.gameObject.SetActive(true);
			sound.Play();
		}
	}
}
