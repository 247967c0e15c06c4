/*
 * Turns a touching ball into a bounce ball through BallManager unless it is already BOUNCE or
 * BOUNCY_COPY. Only a conversion uses up the item.
 */
using UnityEngine;

public class BounceItem : FieldItem
{

	protected override void ActiveAbility (Collider2D col)
	{
		var broker = col.transform.GetComponent<Broker>();
		if (broker.kind != Broker.g_BallKind.BOUNCE && broker.kind != Broker.g_BallKind.BOUNCY_COPY) {
			BallManager.Instance.MakeBounceBall(broker);
			holder.used = true;
		}
	}
	
}
