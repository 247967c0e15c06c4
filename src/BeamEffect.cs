using UnityEngine;

public class BeamEffect : MonoBehaviour {

	public SpriteRenderer ownSprite;

	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{
		// Height and fade share g_BeamSpeed, so alpha reaches zero when the height has grown by
		// about 100.
		this.transform.localScale += new Vector3(0.0f, 100) * Time.deltaTime * GlobalDefines.g_BeamSpeed;
		ownSprite.color -= new Color(0.0f, 0.0f, 0.0f, 1.0f) * Time.deltaTime * GlobalDefines.g_BeamSpeed;
		if (this.transform.localScale.y > 100.0f) {
			GameObject.Destroy(this.gameObject);
		}
	}
}
