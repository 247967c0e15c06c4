using UnityEngine;

public class AdderEffect : MonoBehaviour {

	private float Timer = 0.5f;

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
		Timer -= Time.deltaTime;
		// Rises 100 local units per second, so about 50 units over its 0.5 s life.
		this.transform.localPosition += new Vector3(0.0f, 100) * Time.deltaTime;
		if (Timer < 0.0f) {
			GameObject.Destroy(this.gameObject);
		}
	}
}
