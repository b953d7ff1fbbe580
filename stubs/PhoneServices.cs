// Plain stand-ins for the phone's store, ads, gallery and share sheet, not those services: the
// store connects at once and answers unpaid unless a test's own call sets AnswersPaid; ads only
// keep whether a banner is shown; the gallery and share sheet log what they were given.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SA.iOS.GoogleMobileAds
{
    public enum GADBannerSize { SMART_BANNER }
}

public class UM_InAppPurchaseManager
{
    public static UM_InAppPurchaseManager Client { get; internal set; } = new UM_InAppPurchaseManager();

    readonly List<string> paid = new List<string>();
    public bool AnswersPaid;
    public bool IsConnected { get; private set; }
    public event Action<UM_BillingConnectionResult> OnServiceConnected;
    public event Action<UM_PurchaseResult> OnPurchaseFinished;

    public void Connect()
    {
        IsConnected = true;
        OnServiceConnected?.Invoke(new UM_BillingConnectionResult());
    }

    public void Purchase(string productId)
    {
        Debug.Log("Store: " + productId + (AnswersPaid ? " paid" : " not paid"));
        if (AnswersPaid)
            paid.Add(productId);
        Finish(productId, AnswersPaid);
    }

    public void RestorePurchases() => paid.ForEach(productId => Finish(productId, true));

    void Finish(string productId, bool isSuccess) =>
        OnPurchaseFinished?.Invoke(new UM_PurchaseResult { isSuccess = isSuccess, product = new UM_InAppProduct { id = productId } });
}

public class UM_BillingConnectionResult { }

public class UM_PurchaseResult
{
    public bool isSuccess;
    public UM_InAppProduct product;
}

public class UM_InAppProduct
{
    public string id;
}

public static class UM_AdManager
{
    public static Action OnInterstitialLoaded, OnInterstitialLoadFail, OnInterstitialClosed;
    static int banners;
    static readonly HashSet<int> shown = new HashSet<int>();

    public static bool IsBannerShown => shown.Count > 0;

    internal static void Clear()
    {
        ResetActions();
        banners = 0;
        shown.Clear();
    }

    public static void ResetActions() => OnInterstitialLoaded = OnInterstitialLoadFail = OnInterstitialClosed = null;

    public static void Init() { }

    public static int CreateAdBanner(TextAnchor anchor, SA.iOS.GoogleMobileAds.GADBannerSize size) => ++banners;

    // An id never created is no error: nothing is shown.
    public static void ShowBanner(int id)
    {
        if (id > 0 && id <= banners)
            shown.Add(id);
    }

    public static void HideBanner(int id) => shown.Remove(id);
}

public class UM_Camera
{
    public static UM_Camera Instance { get; } = new UM_Camera();
    public void SaveScreenshotToGallery() => Debug.Log("Screenshot saved to the gallery");
}

public static class UM_ShareUtility
{
    public static void ShareMedia(string caption, string message) => Debug.Log("Share: " + caption + " / " + message);
}
