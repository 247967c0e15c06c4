/*
 * Uses up the item and asks BallManager to skip the touching ball.
 */
using UnityEngine;

public class DeadItem : FieldItem
{

	protected override void ActiveAbility (Collider2D col)
	{
		holder.used = true;
		var broker = col.transform.GetComponent<Broker>();
		BallManager.Instance.SkipBall(broker);
	}
}
