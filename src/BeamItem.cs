/*
 * When a ball touches it, it marks its holder used and erases a line of blocks through the
 * holder's cell, using the ball's power.
 */
using UnityEngine;

public class BeamItem : FieldItem
{

	public int kind 	= 0;
	public int power	= 1;

	protected override void ActiveAbility (Collider2D col)
	{
		Broker broker = col.GetComponent<Broker>();
		holder.used = true;
		BlockManager.Instance.EraseLine(kind, holder.mapX, holder.mapY, broker.power);
	}
}
