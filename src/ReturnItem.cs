/*
 * Uses up the item and reverses the touching ball's velocity.
 */
using UnityEngine;

public class ReturnItem : FieldItem
{

	protected override void ActiveAbility (Collider2D col)
	{
		holder.used = true;
		Broker broker = col.transform.GetComponent<Broker>();
		broker.ownBody.velocity = -broker.ownBody.velocity;
	}
}
