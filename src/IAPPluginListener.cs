/*
 * Relays the store plug-in's string callbacks to C# events. Awake stores this instance in Instance
 * and registers its GameObject as IAPPlugin.IAPPluginListenerGO, so it must wake before the
 * plug-in answers. Each lower-case private method takes the message string and raises the event of
 * the same name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// O objeto a quem o plug-in da loja responde (SendMessage com os nomes abaixo).
public class IAPPluginListener : MonoBehaviour
{
    public static IAPPluginListener Instance;

    public List<IAPPluginProduct> IAPPProducts;

    public event Action<string> OnLoadStoreSuccess;
    public event Action<string> OnLoadStoreError;
    public event Action<string> OnBuying;
    public event Action<string> OnBuyProductSuccess;
    public event Action<string> OnBuyProductError;
    public event Action<string> OnCompleteBuy;

    private void Awake()
    {
        // A later listener replaces the earlier one in both places.
        Instance = this;
        IAPPlugin.IAPPluginListenerGO = gameObject;
    }

    private void onLoadStoreSuccess(string productsListJson)
    {
        // Raising an event with no subscribers would throw NullReferenceException, so each method
        // checks for null first.
        if (OnLoadStoreSuccess != null)
            OnLoadStoreSuccess(productsListJson);
    }

    private void onLoadStoreError(string errorMessage)
    {
        if (OnLoadStoreError != null)
            OnLoadStoreError(errorMessage);
    }

    private void onBuying(string buyingMessage)
    {
        if (OnBuying != null)
            OnBuying(buyingMessage);
    }

    private void onBuyProductSuccess(string buyMessage)
    {
        if (OnBuyProductSuccess != null)
            OnBuyProductSuccess(buyMessage);
    }

    private void onBuyProductError(string buyMessage)
    {
        if (OnBuyProductError != null)
            OnBuyProductError(buyMessage);
    }

    private void onCompleteBuy(string transactionJson)
    {
        if (OnCompleteBuy != null)
            OnCompleteBuy(transactionJson);
    }
}
