/*
 * Uses up the item and rotates the touching ball's velocity by a random angle between -70 and 70
 * degrees, which keeps its speed.
 */
using UnityEngine;

public class RandomShotItem : FieldItem
{
	protected override void ActiveAbility (Collider2D col)
	{
		holder.used = true;
		var broker = col.transform.GetComponent<Broker>();
		float angle = Random.Range(-70.0f, 70.0f);
		broker.ownBody.velocity = Quaternion.Euler(0.0f, 0.0f, angle) * broker.ownBody.velocity;
	}
}
