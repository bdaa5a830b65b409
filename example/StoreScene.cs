// The "Store" scene, loaded additively over Index or Game: a buy button per product with its price, restore and close.
using UnityEngine;

public static partial class Scenes
{
    static void Store()
    {
        var canvas = Ui.Node("StoreCanvas");
        Ui.Add<SetMainCamera>(canvas, "canvas", Ui.Add<Canvas>(canvas));
        var store = Ui.Add<StoreController>(canvas);

        StoreButton(canvas, store, "BuyHint10", "10 Hints", IAPManager.IDs.Hint10, IAPManager.ProductCategory.Hint, 10);
        StoreButton(canvas, store, "BuyHint55", "55 Hints", IAPManager.IDs.Hint55, IAPManager.ProductCategory.Hint, 55);
        StoreButton(canvas, store, "BuyHint110", "110 Hints", IAPManager.IDs.Hint110, IAPManager.ProductCategory.Hint, 110);
        StoreButton(canvas, store, "BuyRemoveAd", "Remove Ads", IAPManager.IDs.RemoveAd, IAPManager.ProductCategory.RemoveAd, 0);
        Ui.Button(canvas, "Restore", store.PushRestore, "Restore");
        Ui.Button(canvas, "Close", store.Close, "Close");

        var loading = Ui.Node("Loading", canvas, false);
        Ui.Add<Indicator>(Ui.Picture(loading, "Indicator", "indicator").gameObject);
        store.loading = loading;
    }

    static void StoreButton(GameObject parent, StoreController store, string name, string label, string productId, IAPManager.ProductCategory category, int num)
    {
        var button = Ui.Button(parent, name, () => store.PushBuy(productId), label);
        var price = Ui.Label(button.gameObject, "Price");
        Ui.Add<IAPProductPrice>(price.gameObject, "text", price, "productCategory", category, "num", num);
    }
}
