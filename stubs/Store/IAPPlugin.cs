// Stand-in for the iOS store plug-in's C# face (IAPPlugin): answers the listener object from the product catalog
// (IAPPluginProduct.CreateIapPluginProducts). There is no billing here: a buy answers unpaid unless a test sets AnswerPaid.
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;

public static class IAPPlugin
{
    public static GameObject IAPPluginListenerGO;
    public static bool AnswerPaid;

    private static readonly List<string> OpenTransactions = new List<string>();
    private static long lastTransactionId = 1000000000000000;

    public static void InitIAPPlugin(string productIdsJson)
    {
        List<string> productIds = JsonMapper.ToObject<List<string>>(productIdsJson);
        List<IAPPluginProduct> products = IAPPluginProduct.CreateIapPluginProducts().Where(p => productIds.Contains(p.ProductIdentifier)).ToList();
        if (products.Count == 0)
        {
            Answer("onLoadStoreError", "Não foi possível carregar a loja: nenhum produto encontrado.");
        }
        else
        {
            Answer("onLoadStoreSuccess", JsonMapper.ToJson(products));
        }
    }

    public static void BuyProduct(string productId)
    {
        if (!AnswerPaid)
        {
            Answer("onBuyProductError", "Compra não realizada: não há cobrança da App Store neste aparelho (" + productId + ").");
            return;
        }
        Answer("onBuying", "Comprando " + productId + "...");
        var transaction = new IAPPluginTransaction
        {
            ProductIdentifier = productId,
            TransactionIdentifier = (++lastTransactionId).ToString(),
            Quantity = 1,
            TransactionState = "purchased",
            TransactionDate = DateTime.Now
        };
        OpenTransactions.Add(transaction.TransactionIdentifier);
        Answer("onCompleteBuy", JsonMapper.ToJson(transaction));
    }

    public static void Completetrasaction(string transactionId)
    {
        if (OpenTransactions.Remove(transactionId))
        {
            Answer("onBuyProductSuccess", "Transação " + transactionId + " finalizada.");
        }
    }

    private static void Answer(string message, string value)
    {
        GameObject listener = IAPPluginListenerGO;
        if (listener != null)
        {
            UnityHost.Post(() => listener.SendMessage(message, value));
        }
    }
}
