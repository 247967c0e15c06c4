/*
 * Uses up the item and rotates the ball's velocity by its angle from straight up plus a random
 * offset within ±power degrees. For example, a ball 30 degrees from up with x ≥ 0 and an offset of
 * 10 is rotated by 40 degrees about z.
 */
using UnityEngine;

public class JumpItem : FieldItem
{
	public float power = 70.0f;

	protected override void ActiveAbility (Collider2D col)
	{
		holder.used = true;
		var broker = col.transform.GetComponent<Broker>();
		float angle = Vector3.Angle(broker.ownBody.velocity, Vector3.up);
		float randomAngle = Random.Range(-power, power);
		if (broker.ownBody.velocity.x < 0.0f) {
			randomAngle -= angle;
		}
		else {
			randomAngle += angle;
		}
		broker.ownBody.velocity = Quaternion.Euler(0.0f, 0.0f, randomAngle) * broker.ownBody.velocity;

	}
}
