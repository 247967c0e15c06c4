/*
 * On every hover event, copies this zone's green flag into BallManager.zonePressed.
 */
using UnityEngine;

public class InputZone : MonoBehaviour {

	public bool green;

	// for touch devices
	void OnHover (bool isDown) {
		Debug.Log(gameObject.name + " / " + green);
		Singleton<BallManager>.Instance.zonePressed = green;
	}
}
