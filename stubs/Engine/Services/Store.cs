// Stand-in for the in-app billing plug-in behind G.Store (and the MolPay pin-pay store).
// There is no billing here: every purchase answers unpaid (IsSuccess false, nothing granted),
// unless a test's own call set StoreManager.NextPurchaseSucceeds. Restore restores nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PaymentResult
{
    public bool IsSuccess;
    public string InAppProductKey;
}

public class StoreRestoreResult
{
    public bool IsSuccess;
}

public class RestoreProductParam
{
    public bool IsSuccess;
    public string InAppProductKey;
}

public class StoreManager
{
    public static bool NextPurchaseSucceeds;                    // test hook: the next purchase (store or MolPay) is paid
    public List<string> Purchases = new List<string>();         // product key of each purchase asked for

    MolPayStoreManager m_molPay = new MolPayStoreManager();

    public void BuyItem(string _productKey, Transform _parent, Action<PaymentResult> _complete)
    {
        Purchases.Add(_productKey);
        PaymentResult result = new PaymentResult();
        result.InAppProductKey = _productKey;
        result.IsSuccess = TakePaid();
        Debug.Log("[Store] buy " + _productKey + ": " + (result.IsSuccess ? "paid" : "unpaid"));
        if (_complete != null)
            _complete(result);
    }

    public void Restore(Action<StoreRestoreResult> _complete, Action<RestoreProductParam> _perProduct)
    {
        Debug.Log("[Store] restore: nothing to restore");
        StoreRestoreResult result = new StoreRestoreResult();
        result.IsSuccess = true;
        if (_complete != null)
            _complete(result);
    }

    public string GetLocalizedPrice(string _productKey)
    {
        return "-";
    }

    public MolPayStoreManager GetMolPayStore()
    {
        return m_molPay;
    }

    internal static bool TakePaid()
    {
        bool paid = NextPurchaseSucceeds;
        NextPurchaseSucceeds = false;
        return paid;
    }
}

public class MolPay
{
    public class MolPinPayResult
    {
        public bool IsSuccess;
        public int VirtualCurrencyAmount;
    }
}

public class MolPayStoreManager
{
    public void BuyMolPinPay(float _amount, string _currencyName, Action<MolPay.MolPinPayResult> _complete)
    {
        MolPay.MolPinPayResult result = new MolPay.MolPinPayResult();
        result.IsSuccess = StoreManager.TakePaid();
        result.VirtualCurrencyAmount = result.IsSuccess ? (int)_amount : 0;
        Debug.Log("[Store] MolPay " + _amount + " " + _currencyName + ": " + (result.IsSuccess ? "paid" : "unpaid"));
        if (_complete != null)
            _complete(result);
    }
}
