/*
 * A ball with a shield: the first DownTrigger only swaps the sprite from shield to normal and
 * keeps the ball. A later one calls BallManager.CopyDownTrigger and destroys the ball.
 */
using UnityEngine;

public class BCBroker : Broker
{
	[System.NonSerialized]
	private bool	once			= false;
	public Sprite	shield;
	public Sprite	normal;

	public bool Once {
		get {
			return once;
		}
		set {
			// Setting Once to true also switches to the normal sprite; setting it to false leaves
			// the sprite as it is.
			once = value;
			if (once) {
				GetComponent<SpriteRenderer>().sprite = normal;
			}
		}
	}

	// Use this for initialization
	void Start ()
	{
		if (once) {
			GetComponent<SpriteRenderer>().sprite = normal;
		}
		else {
			GetComponent<SpriteRenderer>().sprite = shield;
		}
	}
	
	public override void DownTrigger ()
	{
		if (!once) {
			Once = true;
		}
		else {
			BallManager.Instance.CopyDownTrigger();
			Destroy(this.gameObject);
		}
	}
}
