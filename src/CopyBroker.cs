/*
 * A copied ball: when it comes down, it reports CopyDownTrigger to BallManager and destroys
 * itself.
 */
using UnityEngine;

public class CopyBroker : Broker
{

	public override void DownTrigger ()
	{
		BallManager.Instance.CopyDownTrigger();
		Destroy(this.gameObject);
	}
}
