/*
 * Serializable data holder pairing a currency name with its total integer balance.
 */
using System;
using PlayFab.Internal;

namespace PlayFab.ClientModels
{
    [Serializable]
    public class VirtualCurrencyBalanceModel
    {
        public string Currency;
        public int TotalValue;
    }
}
