/*
 * Runs Google Play in-app billing for a Unity game and reports each purchase to the game's money
 * server before consuming it. Init subscribes the static handlers to GoogleIABManager events and
 * starts billing; RequstPuductList then queries the store, filling Products and the pending list
 * mPurchases. Buy starts a store purchase, or offers a resend when purchases are still pending.
 * ContinuePurchase and ReSendCode post the head of mPurchases through the Poster coroutine, and
 * depending on the server's numeric reply the product is consumed, after which
 * consumePurchaseSucceededEvent drops it from the list.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Schema;
using System.Text.RegularExpressions;

/// <summary>
/// Wraps a single code string.
/// </summary>
public struct TBuyCode
{
    public string Code;
    public TBuyCode(string iCode)
    {
        Code = iCode;
    }
}

public static class GStoreKitManager
{
    /// <summary>
    /// File name constant.
    /// </summary>
    const	string				mPath	 					= "BuyCode.xml";
    /// <summary>
    /// Set only by the two billing support events; RequstPuductList queries the store only while it
    /// is true.
    /// </summary>
    static  bool				mIsBillingSupport;
    static  string              mWWWStr;
    public  static List<GoogleSkuInfo> Products = new List<GoogleSkuInfo>();
    /// <summary>
    /// Purchases not yet confirmed by the server; index 0 is always the one posted next.
    /// </summary>
    private static List<GooglePurchase> mPurchases = new List<GooglePurchase>();
    /// <summary>
    /// Resend attempts made by ReSendCode; reset after the limit is hit and on the server's
    /// final-failure replies.
    /// </summary>
    private static int mCount = 0;

    public static void Init()
    {
        // Handlers are attached before GoogleIAB.init so the billing support result raised by init
        // reaches billingSupportedEvent.
        GoogleIABManager.billingSupportedEvent              += billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent           += billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent       += queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent          += queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent             += purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent                += purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent      += consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent         += consumePurchaseFailedEvent;
        GoogleIAB.init(GDefine.IABPublicKey);
    }

    /// <summary>
    /// Both lists are cleared first, so a query that fails or is skipped leaves no stale products
    /// or pending purchases behind.
    /// </summary>
    public static void RequstPuductList()
    {
        mPurchases.Clear();
        Products.Clear();
        if (mIsBillingSupport)
        {
            LoadingEff.LoadingStart(null);
            GoogleIAB.queryInventory(GDefine.ProductID);
        }
        else
        {
            D.log("IsBillingSupport: " + mIsBillingSupport);
        }
    }

    /// <summary>
    /// If any purchase is still pending, a new store purchase does not start; the player is offered
    /// ReSendCode to post the pending one instead.
    /// </summary>
    public static void Buy(int pidx, double gem)
    {
        if (!GFunction.ChkIdxInAyRange(pidx, GDefine.ProductID))
        {
            D.log("Buy pidx out of range!");
            return;
        }

        string productId = GDefine.ProductID[pidx];
        D.log("ProductID = " + productId);

        if (mPurchases.Count > 0)
        {
            MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(GFunction.GetCommStr(10053), GFunction.GetCommStr(10060),
                ReSendCode);
            return;
        }
        GoogleIAB.purchaseProduct(productId);
        LoadingEff.LoadingStart(null);
    }

    /// <summary>
    /// Keeps only ASCII digits, e.g. "$1,990" gives "1990".
    /// </summary>
    private static string GetNumStrFromString(string s)
    {
        return Regex.Replace(s, "[^0-9]", string.Empty);
    }

    static string PlayerAccount
    {
        get
        {
            // Combines two ids as role id times 1000 plus GSNo, e.g. 5 and 7 give "5007".
            return (GData.mRolePlId * 1000u + GPlayerPrefs.GSNo).ToString();
        }
    }
    #region billing 

    public static void billingSupportedEvent()
    {
        mIsBillingSupport = true;
    }

    public static void billingNotSupportedEvent(string error)
    {
        LoadingEff.LoadingEnd(null);
        D.log("BillingNotSupported : " + error);
        mIsBillingSupport = false;
    }
    #endregion
    #region query

    /// <summary>
    /// Receives the store's unconsumed purchases and SKU details.
    /// </summary>
    public static void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        if (purchases.Count > 0)
        {
            foreach (GooglePurchase p in purchases)
            {
                D.log("UnConsume : " + p.productId);
                if(!mPurchases.Contains(p))
                    mPurchases.Add(p);
            }
        }
        D.log("PurchasesCount : " + mPurchases.Count);

        // The merged list is replaced by the store's own list, so afterwards mPurchases holds
        // exactly what this query reported.
        mPurchases = purchases;

        // Products ends up in GDefine.ProductID order, not store order: with IDs {A,B} and skus
        // {B,A}, Products is [A,B]; IDs with no matching sku are left out.
        for (int j = 0; j < GDefine.ProductID.Length; j++)
        {
            for (int i = 0; i < skus.Count; i++)
            {
                if (GDefine.ProductID[j] == skus[i].productId)
                {
                    Products.Add(skus[i]);
                    break;
                }
            }
        }

        if (Products.Count == 0)
            MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(GFunction.GetCommStr(10052), GFunction.GetCommStr(10054));
        else
            MonoSingleton<UI009_Prepaid>.Inst.Show(true);
        LoadingEff.LoadingEnd(null);
    }
    /// <summary>
    /// Shows an error, closes any prepaid screens and brings back the main screen if it is not
    /// already present.
    /// </summary>
    public static void queryInventoryFailedEvent(string error)
    {
        D.log("QueryInventoryFailed : " + error);
        MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(GFunction.GetCommStr(10052), GFunction.GetCommStr(10054));
        LoadingEff.LoadingEnd(null);

        if (MonoSingleton<UI009_Prepaid>.IsExist)
        {
            MonoSingleton<UI009_Prepaid>.Inst.Show(false);
            MonoSingleton<UI009_Prepaid>.DestroyInst();
        }
        if (MonoSingleton<UI009_AndroidPrepaid>.IsExist)
        {
            MonoSingleton<UI009_AndroidPrepaid>.Inst.Show(false);
            MonoSingleton<UI009_AndroidPrepaid>.DestroyInst();
        }

        if (!MonoSingleton<UI001_Main>.IsExist)
        {
            MonoSingleton<UI001_Main>.Inst.Show(true);
        }
    }
    #endregion
    #region purchase
    /// <summary>
    /// Used as the retry callback of message boxes. The counter lets three posts through (mCount
    /// 0→1→2→3); the fourth call sees 3 &gt; 2, shows a final message and resets to 0.
    /// </summary>
    public static void ReSendCode()
    {
        D.log("ReSendCount: " + mCount);
        if (mCount > 2)
        {
            MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(GFunction.GetCommStr(10059));
            mCount = 0;
            LoadingEff.LoadingEnd(null);
            return;
        }
        mCount += 1;

        D.log("PurchasesCount : " + mPurchases.Count);
        if (mPurchases.Count > 0)
        {
            LoadingEff.LoadingStart(null);
            string uid = GPlayerPrefs.AccountName;
            string serverno = GData.mServerNO.ToString();
            string flow = GData.mServerFlow.ToString();
            string s = mPurchases[0].signature;
            string m = mPurchases[0].originalJson;
            const string K = "HASH_SALT_PLACEHOLDER";
            // The hash covers uid, server number, flow, the raw signature and the constant; the
            // server receives it lower-cased.
            string h = StringUtil.ToMD5(uid + serverno + flow + s + K);

            D.log("uid : " + uid + ", serverno : " + serverno + ", flow : " + flow);
            D.log("signature : " + s);
            D.log("hash : " + h);

            // In the body '+' in the signature is turned into '_', while the hash is computed from
            // the unaltered signature.
            CoroutineManager.StartCoroutineEx(Poster(GDefine.MoneyURL, "uid=" + uid + "&serverno=" + serverno + "&flow=" + flow + "&signature=" + s.Replace("+", "_") + "&message=" + m + "&hash=" + h.ToLower(), mPurchases[0]));
        }
    }

    public static void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
    {
        D.log("PurchaseCompleteAwaitingVerification" + " : PurchaseData = " + purchaseData + ", Signature = " + signature);
    }

    /// <summary>
    /// Only records the purchase and ends the loading effect; posting it to the server is done by
    /// ContinuePurchase or ReSendCode.
    /// </summary>
    public static void purchaseSucceededEvent(GooglePurchase purchase)
    {
        D.log("PurchaseSucceeded");
        LoadingEff.LoadingEnd(null);
        if (!mPurchases.Contains(purchase))
            mPurchases.Add(purchase);
    }
    /// <summary>
    /// Same post as ReSendCode but without touching the attempt counter, and does nothing when no
    /// purchase is pending.
    /// </summary>
    public static void ContinuePurchase()
    {
        if (mPurchases.Count <=0)
            return;
        LoadingEff.LoadingStart(null);
        D.log("PurchasesCount : " + mPurchases.Count);
        string uid = GPlayerPrefs.AccountName;
        string serverno = GData.mServerNO.ToString();
        string flow = GData.mServerFlow.ToString();
        string s = mPurchases[0].signature;
        string m = mPurchases[0].originalJson;
        const string K = "HASH_SALT_PLACEHOLDER";
        string h = StringUtil.ToMD5(uid + serverno + flow + s + K);

        D.log("uid : " + uid + ", serverno : " + serverno + ", flow : " + flow);
        D.log("signature : " + s);
        D.log("hash : " + h);

        CoroutineManager.StartCoroutineEx(Poster(GDefine.MoneyURL, "uid=" + uid + "&serverno=" + serverno + "&flow=" +flow + "&signature=" + s.Replace("+", "_") + "&message=" + m + "&hash=" + h.ToLower(), mPurchases[0]));
    }

    public static void purchaseFailedEvent(string error, int response)
    {
        D.log("PurchaseFailedEvent : " + error + ", response : " + response);
        MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(GFunction.GetCommStr(10052),GFunction.GetCommStr(10053));
        LoadingEff.LoadingEnd(null);
    }

    /// <summary>
    /// Posts strParm as the raw request body and acts on the server reply for the given purchase;
    /// any result other than consumption leaves the purchase in mPurchases.
    /// </summary>
    public static IEnumerator Poster(string strUrl, string strParm, GooglePurchase purchase)
    {
        D.log("Post : " + strUrl);
        WWW aWWW = new WWW(strUrl, StringUtil.ToByteArray(strParm));
        yield return aWWW;
        LoadingEff.LoadingEnd(null);
        // A transport error shows a message whose button calls ReSendCode, so retries go through
        // the attempt limit.
        if (aWWW.error != null && aWWW.error != string.Empty)
        {
            MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(GFunction.GetCommStr(10055), GFunction.GetCommStr(10056),
                ReSendCode);
            if (!aWWW.error.Equals(string.Empty))
            {
                D.log("error : " + aWWW.error);
            }
        }
        else
        {
            // An empty reply or one starting with '<' (e.g. an HTML error page) is treated as
            // failure; the empty check comes first so Substring never runs on an empty string.
            if (aWWW.text == string.Empty || aWWW.text.Substring(0, 1) == "<")
            {
                MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(GFunction.GetCommStr(10052),GFunction.GetCommStr(10053));
                D.log("WWW.text empty");
            }
            else
            {
                try
                {
                    mWWWStr = aWWW.text;
                    // The reply text is parsed as a single integer status code.
                    int kind = StringUtil.ToInt(mWWWStr);
                    switch (kind)
                    {
                        // 0 and 2 both end with the product being consumed; when consumption
                        // succeeds the head of mPurchases is dropped.
                        case 0:
                            D.log("Poster suscess");
                            GoogleIAB.consumeProduct(purchase.productId);
                            D.log("ConsumeProduct: " + purchase.productId);
                            break;
                        // 1 is final: the counter is reset and no retry is offered.
                        case 1:
                            D.log("1 : 購買資料有誤");
                            mCount = 0;
                            MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(GFunction.GetCommStr(10052),GFunction.GetCommStr(10053));
                            break;
                        case 2:
                            D.log("2 : 此訂單已存在");
                            GoogleIAB.consumeProduct(purchase.productId);
                            D.log("ConsumeProduct: " + purchase.productId);
                            break;
                        // 3 and 4 offer a retry through ReSendCode.
                        case 3:
                            D.log("3 : 伺服器維護中");
                            MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(GFunction.GetCommStr(10053), GFunction.GetCommStr(10055),
                                ReSendCode);
                            break;
                        case 4:
                            D.log("4 : 儲值失敗");
                            MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(GFunction.GetCommStr(10053), GFunction.GetCommStr(10055),
                                ReSendCode);
                            break;
                        // Any other code is handled like 1.
                        default:
                            D.log(kind);
                            mCount = 0;
                            MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(GFunction.GetCommStr(10052),GFunction.GetCommStr(10053));
                            break;
                    }
                }
                catch (IOException e)
                {
                    MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(GFunction.GetCommStr(10052),GFunction.GetCommStr(10053));
                    D.log("Exception catched");
                    if (e.Source != null)
                    {
                        D.log(e.Source);
                    }
                }
            }
        }
    }

    public static void consumePurchaseSucceededEvent(GooglePurchase purchase)
    {
        D.log("ConsumePurchaseSucceeded");
        // Only the head is removed, and only if its productId matches, so purchases are confirmed
        // and cleared strictly in list order.
        if (mPurchases.Count > 0 && mPurchases[0].productId == purchase.productId)
        {
            mPurchases.RemoveAt(0);
        }
        D.log("PurchasesCount : " + mPurchases.Count);
    }

    /// <summary>
    /// A failed consume only logs, so the purchase stays in mPurchases and Buy will keep offering a
    /// resend for it.
    /// </summary>
    public static void consumePurchaseFailedEvent(string error)
    {
        D.log("ConsumePurchaseFailed : " + error);
    }
    #endregion
}
