/*
 * Base class for grid items. When an object tagged Ball enters its trigger, it plays its
 * UIPlaySound if enabled, bumps its scale by 0.1 and runs the subclass's ActiveAbility. Update
 * shrinks any scale above 1 back down at 0.3 per second.
 */
using UnityEngine;

public class FieldItem : MonoBehaviour
{

	[System.NonSerialized]
	public ItemHolder holder;

	// Use this for initialization
	void Start ()
	{
	
	}

	// Update is called once per frame
	void Update ()
	{
		if (transform.localScale.x > 1.0f) {
			transform.localScale -= new Vector3(0.3f, 0.3f) * Time.deltaTime;
			if (transform.localScale.x < 1.0f) {
				transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			}
		}
	}

	protected virtual void ActiveAbility(Collider2D col){
	}

	void OnTriggerEnter2D(Collider2D col) {
		if (col.gameObject.tag == "Ball") {
			UIPlaySound sound = this.GetComponent<UIPlaySound>();
			if (sound != null) {
				if (sound.enabled) {
					sound.Play();
				}
			}
			// At 1.1 or more, a hit resets the scale to 1 instead of growing it, so repeated hits
			// keep the scale close to 1.1.
			if (transform.localScale.x < 1.1f) {
				transform.localScale += new Vector3(0.1f, 0.1f);
			}
			else if (transform.localScale.x >= 1.1f) {
				transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			}
			ActiveAbility (col);
		}
	}
}
