/*
 * Makes a copy ball from a touching ball through BallManager unless it is already COPY or
 * BOUNCY_COPY. Only then is the item used.
 */
using UnityEngine;

public class CopyItem : FieldItem
{

	protected override void ActiveAbility(Collider2D col)
	{
		var broker = col.transform.GetComponent<Broker>();
		if (broker.kind != Broker.g_BallKind.COPY && broker.kind != Broker.g_BallKind.BOUNCY_COPY) {
				BallManager.Instance.MakeCopyBall(broker);
				holder.used = true;
		}
	}
}
