/*
 * Plays a short celebration. On the first frame the bell component is enabled, it rings once.
 * While allClear is set, it spawns five star effects through FieldItemManager, 0.2 seconds apart,
 * and it destroys its own object two seconds after it starts. The timer starts at 5 seconds and
 * starCount acts as the step pointer, so each star fires only once.
 */
using UnityEngine;

public class AllClearEffect : MonoBehaviour {

	public UILabel localText;
	public UIPlaySound bell;
	private bool bellPlayed = false;

	private float timer = 5.0f;
	private int starCount = 5;

	public bool allClear = true;

	void Start () {
	
		GetComponent<MeshRenderer>().sortingOrder = 40;

	}
	
	// Update is called once per frame
	void Update () {
		if (bellPlayed == false && bell.enabled) {
			bellPlayed = true;
			bell.Play();
		}
		timer -= Time.deltaTime;
		if (allClear) {
			// Each star is placed at localPosition minus (-300 + starCount * 100, -100), which
			// puts it 100 units higher. Star 5 lands at x - 200 and star 1 at x + 200, so the
			// stars run left to right 100 apart. Only the first star passes 5 as the second
			// argument.
			if (timer < 4.8f && starCount == 5) {
				Singleton<FieldItemManager>.Instance.CreateStarEffect(this.transform.localPosition - new Vector3(-300 + starCount * 100, -100), 5, 1.5f);
				starCount = 4;
			}
			if (timer < 4.6f && starCount == 4) {
				Singleton<FieldItemManager>.Instance.CreateStarEffect(this.transform.localPosition - new Vector3(-300 + starCount * 100, -100), 0, 1.5f);
				starCount = 3;
			}
			if (timer < 4.4f && starCount == 3) {
				Singleton<FieldItemManager>.Instance.CreateStarEffect(this.transform.localPosition - new Vector3(-300 + starCount * 100, -100), 0, 1.5f);
				starCount = 2;
			}
			if (timer < 4.2f && starCount == 2) {
				Singleton<FieldItemManager>.Instance.CreateStarEffect(this.transform.localPosition - new Vector3(-300 + starCount * 100, -100), 0, 1.5f);
				starCount = 1;
			}
			if (timer < 4.0f && starCount == 1) {
				Singleton<FieldItemManager>.Instance.CreateStarEffect(this.transform.localPosition - new Vector3(-300 + starCount * 100, -100), 0, 1.5f);
				starCount = 0;
			}
		}
		// The object is destroyed once the timer drops below 3.0, 2 seconds after it starts, even
		// when allClear is false.
		if (timer < 3.0f) {
			GameObject.Destroy(this.gameObject);
		}


	}
}
