// Stand-in for the Tapjoy offer-wall plug-in behind G.TapjoyManager. The placement "shows" and
// closes; no currency is ever spent.
using System.Collections;
using UnityEngine;

public class OnSpendTapjoyCurrency
{
    public int Balance;
}

public class TapjoyManager
{
    public IEnumerator ProcessShowPlacement(Transform _parent)
    {
        Debug.Log("[Tapjoy] offer wall shown");
        yield return null;
    }
}
