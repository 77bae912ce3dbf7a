// Stand-in for the app store's in-app purchase service: loads the product list, but answers unpaid - a purchase fails,
// a restore finds nothing - unless a test's own call approves purchases.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each request queues its answer for 1.5 seconds of real time later, and Engine.Tick runs the due
/// ones; a purchase checks the product list only when answered, so one placed before
/// RequestProductData, while the list is empty, fails as unknown.
/// </summary>
public class InAppService
{
    private const float StoreDelay = 1.5f;
    private static readonly string[] Products =
        {
            "com.briritec.caveescape.rubiesn",
            "com.briritec.caveescape.rubies5n",
            "com.briritec.caveescape.rubies25n",
            "com.briritec.caveescape.removeads"
        };

    private static InAppService _instance;
    private readonly List<string> _owned = new List<string>();
    private readonly List<KeyValuePair<float, Action>> _answers = new List<KeyValuePair<float, Action>>();

    public event Action<string, string, int, bool> Success;
    public event Action<string, string> Fail;
    public event Action<string, string> Cancel;
    public event Action RestoreTransactionsFinishedEvent;
    public event Action<string> RestoreTransactionsFailedEvent;

    private InAppService()
    {
        Purchases = new List<string>();
        Engine.Tick += OnTick;
    }

    public static InAppService Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new InAppService();
            }
            return _instance;
        }
    }

    // Only a test's own call sets this: the store stand-in then charges nothing and delivers.
    public bool PurchasesApproved { get; set; }

    public List<string> Purchases { get; private set; }

    public bool IsRequestingProductData { get; private set; }

    public void RequestProductData()
    {
        if (IsRequestingProductData)
        {
            return;
        }
        IsRequestingProductData = true;
        Answer(() =>
            {
                Purchases.Clear();
                Purchases.AddRange(Products);
                IsRequestingProductData = false;
            });
    }

    public bool PurchaseAvailable(string productId)
    {
        return Purchases.Contains(productId);
    }

    public void Purchase(string productId)
    {
        Answer(() =>
            {
                if (!PurchaseAvailable(productId))
                {
                    if (Fail != null) Fail(productId, "unknown product");
                }
                else if (!PurchasesApproved)
                {
                    if (Fail != null) Fail(productId, "the app store refused the payment");
                }
                else
                {
                    // Only ids ending in removeads are kept, so a restore replays just those, with
                    // the last Success argument false.
                    if (productId.EndsWith("removeads") && !_owned.Contains(productId))
                    {
                        _owned.Add(productId);
                    }
                    if (Success != null) Success(productId, productId, 1, true);
                }
            });
    }

    public void RestoreCompletedTransactions()
    {
        Answer(() =>
            {
                foreach (var productId in _owned)
                {
                    if (Success != null) Success(productId, productId, 1, false);
                }
                if (RestoreTransactionsFinishedEvent != null) RestoreTransactionsFinishedEvent();
            });
    }

    private void Answer(Action answer)
    {
        _answers.Add(new KeyValuePair<float, Action>(Time.realtimeSinceStartup + StoreDelay, answer));
    }

    private void OnTick(float deltaTime, float unscaledDeltaTime)
    {
        if (_answers.Count == 0)
        {
            return;
        }
        var due = _answers.FindAll(a => a.Key <= Time.realtimeSinceStartup);
        _answers.RemoveAll(a => a.Key <= Time.realtimeSinceStartup);
        foreach (var answer in due)
        {
            answer.Value();
        }
    }
}
