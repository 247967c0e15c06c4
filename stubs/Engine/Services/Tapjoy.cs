// Stand-in for the Tapjoy offer-wall plug-in behind G.TapjoyManager. The placement "shows" and
// closes; the currency-spend event reaches the game (through the event system) only when a test
// calls SpendCurrency.
using System.Collections;
using UnityEngine;

public class OnSpendTapjoyCurrency
{
    public int Balance;
}

public class TapjoyManager
{
    public int PlacementsShown;                 // how many times the offer wall was shown

    EventSystemManager m_events;

    public TapjoyManager(EventSystemManager _events)
    {
        m_events = _events;
    }

    public IEnumerator ProcessShowPlacement(Transform _parent)
    {
        PlacementsShown++;
        Debug.Log("[Tapjoy] offer wall shown");
        yield return null;
    }

    // Test hook: the player spent offer-wall currency worth _balance.
    public void SpendCurrency(int _balance)
    {
        OnSpendTapjoyCurrency e = new OnSpendTapjoyCurrency();
        e.Balance = _balance;
        m_events.Raise(e);
    }
}
