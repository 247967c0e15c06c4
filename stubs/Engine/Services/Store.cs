// Stand-in for the in-app billing plug-in behind G.Store (and the MolPay pin-pay store).
// There is no billing here: every purchase answers unpaid (IsSuccess false, nothing granted).
// Restore restores nothing.
using System;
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
    MolPayStoreManager m_molPay = new MolPayStoreManager();

    public void BuyItem(string _productKey, Transform _parent, Action<PaymentResult> _complete)
    {
        PaymentResult result = new PaymentResult();
        result.InAppProductKey = _productKey;
        Debug.Log("[Store] buy " + _productKey + ": unpaid");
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
        Debug.Log("[Store] MolPay " + _amount + " " + _currencyName + ": unpaid");
        if (_complete != null)
            _complete(result);
    }
}
