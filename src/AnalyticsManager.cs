using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Reports the game's analytics events and transactions. There is no analytics service here, so
/// each report is written to the log as one "[Analytics]" line.
/// </summary>
public class AnalyticsManager
{
    /// <summary>
    /// Kind of value spent or received: PREMIUM is gems, GRIND is coins, OTHER is items.
    /// </summary>
    public enum ExpenseType
    {
        GRIND,
        PREMIUM,
        OTHER
    }

    public enum SaleType
    {
        PURCHASE
    }

    private static AnalyticsManager _instance;

    public static AnalyticsManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AnalyticsManager();
            }

            return _instance;
        }
    }

    public void CreateAndSubmitEvent(string pEventName, Dictionary<string, object> pParameters)
    {
        StringBuilder line = new StringBuilder("[Analytics] event " + pEventName);
        if (pParameters != null)
        {
            foreach (KeyValuePair<string, object> parameter in pParameters)
            {
                line.Append(' ').Append(parameter.Key).Append('=').Append(parameter.Value);
            }
        }

        Debug.Log(line.ToString());
    }

    public void CreateAndSubmitIngameTransaction(string pTransactionName, ExpenseType pSpentType, string pSpentName, int pSpentAmount,
        ExpenseType pReceivedType, string pReceivedName, string pReceivedItemType, int pReceivedAmount, string pSource)
    {
        Debug.Log(string.Format("[Analytics] transaction \"{0}\" spent {1} {2} ({3}) received {4} {5} {6} ({7}) source {8}",
            pTransactionName, pSpentAmount, pSpentName, pSpentType, pReceivedAmount, pReceivedName, pReceivedItemType, pReceivedType, pSource));
    }

    public void CreateAndSubmitRewardTransaction(string pTransactionName, ExpenseType pReceivedType, string pReceivedName, string pReceivedItemType,
        int pReceivedAmount, string pSource)
    {
        Debug.Log(string.Format("[Analytics] reward \"{0}\" received {1} {2} {3} ({4}) source {5}",
            pTransactionName, pReceivedAmount, pReceivedName, pReceivedItemType, pReceivedType, pSource));
    }

    /// <summary>
    /// A store purchase paid with real money. The receipt and its signature are not written out.
    /// </summary>
    public void CreateAndSubmitRealTransaction(string pTransactionId, string pReceipt, string pReceiptSignature, string pTransactionName,
        string pCurrency, float pPrice, ExpenseType pReceivedType, string pReceivedName, string pReceivedItemType, int pReceivedAmount,
        string pSource, SaleType pSaleType)
    {
        Debug.Log(string.Format("[Analytics] {0} \"{1}\" id {2} paid {3} {4} received {5} {6} {7} ({8}) source {9}",
            pSaleType, pTransactionName, pTransactionId, pPrice, pCurrency, pReceivedAmount, pReceivedName, pReceivedItemType, pReceivedType, pSource));
    }

    public void AnalyticsVideoAdWatched(VideoAdReason pReason)
    {
        Debug.Log("[Analytics] video ad watched for " + pReason);
    }
}
