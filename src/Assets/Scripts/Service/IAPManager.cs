/*
 * Wraps Unity IAP behind one shared instance. Initialize builds it, which registers the remove-ad
 * and level-unlock products as non-consumable and the hint packs as consumable, then starts store
 * initialization. Purchase stores a single result callback and starts a purchase. ProcessPurchase
 * validates the receipt, grants the item in saved player data and reports through that callback,
 * as OnPurchaseFailed also does. Each callback is cleared after it fires, and a new Purchase
 * replaces one still pending. Until OnInitialized stores the controller, purchases fail at once
 * and metadata lookups return null.
 */
using System.Collections.Generic;
using System;
using UnityEngine.Purchasing;
using UnityEngine;
using UnityEngine.Purchasing.Security;

public class IAPManager : IStoreListener
{
    /// <summary>
    /// プロダクトカテゴリー
    /// </summary>
    public enum ProductCategory{
        None = 0,
        RemoveAd,
        UnlockLevel,
        Hint
    }

    /// <summary>
    ///  判定結果ステータス
    /// </summary>
    public enum ResultStatus
    {
        /// <summary>
        /// Cancelled is produced only in OnPurchaseFailed, for the UserCancelled reason.
        /// </summary>
        Succeed,
        Failed,
        Cancelled
    }

    /// <summary>
    /// プロダクト一覧（productId, 加算アイテム数）
    /// </summary>
    public static Dictionary<string, int> UnlockLevels = new Dictionary<string, int>{
        { IDs.UnlockLv2, 2 },
        { IDs.UnlockLv3, 3 },
        { IDs.UnlockLv4, 4 },
        { IDs.UnlockLv5, 5 },
        { IDs.UnlockLv6, 6 },
        { IDs.UnlockLv7, 7 },
        { IDs.UnlockLv8, 8 },
        { IDs.UnlockLv9, 9 },
        { IDs.UnlockLv10, 10 },
        { IDs.UnlockLv11, 11 },
        { IDs.UnlockLv12, 12 },
        { IDs.UnlockLv13, 13 },
        { IDs.UnlockLv14, 14 },
        { IDs.UnlockLv15, 15 },
        { IDs.UnlockLv16, 16 },
        { IDs.UnlockLv17, 17 },
        { IDs.UnlockLv18, 18 },
        { IDs.UnlockLv19, 19 },
        { IDs.UnlockLv20, 20 }
    };
    
    /// <summary>
    /// Number of hints added to hintNum for each hint pack.
    /// </summary>
    public static Dictionary<string, int> HintNums = new Dictionary<string, int>{
        { IDs.Hint10, 10 },
        { IDs.Hint55, 55 },
        { IDs.Hint110, 110 }
    };

	/// <summary>
    /// App Store上に登録している商品のID一覧
    /// </summary>
    public static class IDs {
        /// <summary>
        /// Product identifiers as registered with the stores; the dictionaries above use these as
        /// keys.
        /// </summary>
        public const string RemoveAd = "com.taldanor.roll.remove_ad";
        public const string UnlockLv2 = "com.taldanor.roll.unlock2";
        public const string UnlockLv3 = "com.taldanor.roll.unlock3";
        public const string UnlockLv4 = "com.taldanor.roll.unlock4";
        public const string UnlockLv5 = "com.taldanor.roll.unlock5";
        public const string UnlockLv6 = "com.taldanor.roll.unlock6";
        public const string UnlockLv7 = "com.taldanor.roll.unlock7";
        public const string UnlockLv8 = "com.taldanor.roll.unlock8";
        public const string UnlockLv9 = "com.taldanor.roll.unlock9";
        public const string UnlockLv10 = "com.taldanor.roll.unlock10";
        public const string UnlockLv11 = "com.taldanor.roll.unlock11";
        public const string UnlockLv12 = "com.taldanor.roll.unlock12";
        public const string UnlockLv13 = "com.taldanor.roll.unlock13";
        public const string UnlockLv14 = "com.taldanor.roll.unlock14";
        public const string UnlockLv15 = "com.taldanor.roll.unlock15";
        public const string UnlockLv16 = "com.taldanor.roll.unlock16";
        public const string UnlockLv17 = "com.taldanor.roll.unlock17";
        public const string UnlockLv18 = "com.taldanor.roll.unlock18";
        public const string UnlockLv19 = "com.taldanor.roll.unlock19";
        public const string UnlockLv20 = "com.taldanor.roll.unlock20";
        public const string Hint10 = "com.taldanor.roll.hint10";
        public const string Hint55 = "com.taldanor.roll.hint55";
        public const string Hint110 = "com.taldanor.roll.hint110";
    }

    /// <summary>
    /// Null until Initialize runs.
    /// </summary>
    public static IAPManager Instance;
    private IStoreController controller;
    private IExtensionProvider extensions;
    /// <summary>
    /// The one pending purchase callback; each handler clears it after calling it.
    /// </summary>
    private Action<string, ResultStatus> onPurchacedAction;

    /// <summary>
    /// UnityPurchasing.Initialize answers later through OnInitialized or OnInitializeFailed, so
    /// IsInitialized is false until then.
    /// </summary>
    public IAPManager() {
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(IDs.RemoveAd, ProductType.NonConsumable);
        foreach(var id in UnlockLevels.Keys) {
            builder.AddProduct(id, ProductType.NonConsumable);
        }
        foreach(var id in HintNums.Keys) {
            builder.AddProduct(id, ProductType.Consumable);
        }

        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    public static void Initialize() {
        Instance = new IAPManager();
    }

    /// <summary>
    /// True once OnInitialized has stored a controller.
    /// </summary>
    public bool IsInitialized() {
        return controller != null;
    }
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
        Debug.Log("IAP OnInitialized");
        this.controller = controller;
        this.extensions = extensions;
    }

	/// <summary>
	/// On failure controller stays null, so Purchase keeps reporting Failed and GetMetadata keeps
	/// returning null.
	/// </summary>
	public void OnInitializeFailed(InitializationFailureReason error) {
        Debug.Log("IAP Initialize failed : " + error);
	}

    /// <summary>
    /// The callback may be null here, for instance when the store delivers a purchase not started
    /// by Purchase in this session; the item is still granted. A receipt that fails validation
    /// returns Complete without granting anything. A valid receipt for an unknown product ID
    /// returns Pending, leaving the transaction open with the store.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
        Debug.Log("IAP ProcessPurchase : " + e.purchasedProduct);

        if(!validationReceipt(e)) {
            Debug.LogError("Validation error.");
            if(onPurchacedAction != null) {
                onPurchacedAction(e.purchasedProduct.definition.id, ResultStatus.Failed);
                onPurchacedAction = null;
            }
            return PurchaseProcessingResult.Complete;
        }

        var increased = increaseItem(e);
        Debug.Log("IncreaseItem : " + increased);

        if(onPurchacedAction != null) {
            var result = increased ? ResultStatus.Succeed : ResultStatus.Failed;
            onPurchacedAction(e.purchasedProduct.definition.id, result);
            onPurchacedAction = null;
        }

        return increased ? PurchaseProcessingResult.Complete : PurchaseProcessingResult.Pending;
    }

	public void OnPurchaseFailed(Product i, PurchaseFailureReason p) {
        Debug.Log("IAP Purchase failed : " + p);
        Debug.Log("Transaction ID : " + i.transactionID);

        if(onPurchacedAction != null) {
            // UserCancelled maps to Cancelled; every other reason maps to Failed.
            var result = p == PurchaseFailureReason.UserCancelled ? ResultStatus.Cancelled : ResultStatus.Failed;
            onPurchacedAction(i.definition.id, result);
            onPurchacedAction = null;
        }

        // Logged as a non-fatal exception (the false argument).
        GoogleAnalyticsV4.instance.LogException("IAP Purchase failed (" + p.ToString() + "), Transaction ID=" + i.transactionID, false);
	}

    /// <summary>
    /// 指定したIDの商品を購入する
    /// </summary>
	public void Purchase(string productId, Action<string, ResultStatus> onPurchacedAction) {
        // Without a controller the callback runs at once with Failed and is not stored.
        if(!IsInitialized()) {
            onPurchacedAction(productId, ResultStatus.Failed);
            return;
        }
        // Stored before InitiatePurchase so the store callbacks can find it.
        this.onPurchacedAction = onPurchacedAction;
        controller.InitiatePurchase(productId);
	}
    
    /// <summary>
    /// 指定したIDの商品のメタデータを返す
    /// </summary>
    public ProductMetadata GetMetadata(string productId) {
        // Null before initialization, otherwise the store's metadata for that ID.
        return controller == null ? null : controller.products.WithID(productId).metadata;
    }

    /// <summary>
    /// 購入に利用したレシートを検証する
    /// </summary>
    bool validationReceipt(PurchaseEventArgs e) {
        // The validator checks the receipt against the embedded store keys and this app's
        // identifier, so a receipt for another app fails.
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);

        try {
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            var result = validator.Validate(e.purchasedProduct.receipt);
            // For informational purposes, we list the receipt(s)
            Debug.Log("Receipt is valid. Contents:");
            // Entries are only logged; any receipt that Validate accepts counts as valid.
            foreach(IPurchaseReceipt productReceipt in result) {
                Debug.Log("productID : " + productReceipt.productID);
                Debug.Log("purchaseDate : " + productReceipt.purchaseDate);
                Debug.Log("transactionID : " + productReceipt.transactionID);
            }
            return true;
        } catch (IAPSecurityException ex) {
            // Only IAPSecurityException is caught here; it leads to a false result.
            Debug.Log("Invalid receipt, not unlocking content");
            GoogleAnalyticsV4.instance.LogException("IAP ReceiptError : " + ex.Message, false);
        }

        return false;
    }

    /// <summary>
    /// iOS向け - 利用者のAppleIDに関連付いた購入済み製品の情報を復元する
    /// </summary>
    public void RestoreTransactions(Action<bool> callback) {
        // Needs initialization, because extensions is set only in OnInitialized.
        extensions.GetExtension<IAppleExtensions>().RestoreTransactions(callback);
    }

    /// <summary>
    /// IDs are checked in order: remove-ad, unlock levels, hint packs, and each branch saves at
    /// once. Unlock levels are 1-based, e.g. IDs.UnlockLv5 maps to 5 and sets levelOpen[4]. A hint
    /// pack adds its count, e.g. 3 hints plus IDs.Hint55 gives 58. Any other ID returns false.
    /// </summary>
    bool increaseItem(PurchaseEventArgs e) {
        var productId = e.purchasedProduct.definition.id;
        Debug.Log("IAP purchased : " + productId);

        if(productId == IDs.RemoveAd) {
            SaveController.player.isRemoveAd = true;
            SaveController.Save();
            return true;
        }
        if(UnlockLevels.ContainsKey(productId)) {
            var level = UnlockLevels[productId];
            SaveController.player.levelOpen[level - 1] = true;
            SaveController.Save();
            return true;
        }
        if(HintNums.ContainsKey(productId)) {
            var num = HintNums[productId];
            SaveController.player.hintNum += num;
            SaveController.Save();
            return true;
        }
        return false;
    }

    /// <summary>
    /// すべての商品を購入済み状態にする（デバッグ用）
    /// </summary>
    public void Debug_ConsumeAllProducts() {
        // Registers the remove-ad and unlock products as Consumable with a listener that returns
        // Complete for every purchase and grants nothing; hint packs are not included.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(IDs.RemoveAd, ProductType.Consumable);
        foreach(var id in UnlockLevels.Keys) {
            builder.AddProduct(id, ProductType.Consumable);
        }

        UnityPurchasing.Initialize(new DebugStoreListener(), builder);
    }

    /// <summary>
    /// A listener whose methods do nothing except accept each purchase as Complete.
    /// </summary>
    class DebugStoreListener : IStoreListener
    {
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {}
        public void OnInitializeFailed(InitializationFailureReason error) {}
        public void OnPurchaseFailed(Product i, PurchaseFailureReason p) {}
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {return PurchaseProcessingResult.Complete;}
    }
}
