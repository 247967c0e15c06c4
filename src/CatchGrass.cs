using UnityEngine;

public class CatchGrass : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}

	void OnCollisionEnter2D(Collision2D col) {
		// Only balls count; every ball is expected to carry a Broker component.
		if (col.gameObject.tag == "Ball") {
			var broker = col.gameObject.GetComponent<Broker>();
			broker.DownTrigger();
		}
	}

}
