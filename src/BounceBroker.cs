/*
 * A shielded ball: the first DownTrigger drops the shield sprite and keeps the ball in play. Later
 * calls hand it to BallManager.DownTrigger.
 */
using UnityEngine;

public class BounceBroker : Broker
{
	[System.NonSerialized]
	public bool		once			= false;
	public Sprite	shield;
	public Sprite	normal;

	// Use this for initialization
	void Start ()
	{
		GetComponent<SpriteRenderer>().sprite = shield;
	}
	
	public override void DownTrigger ()
	{
		if (!once) {
			once = true;
			GetComponent<SpriteRenderer>().sprite = normal;
		}
		else {
			BallManager.Instance.DownTrigger(this);
		}
	}
}
