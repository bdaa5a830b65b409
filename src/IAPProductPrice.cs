/*
 * Shows the store's localized price for one in-app product in a Text. A coroutine polls every half
 * second until IAPManager reports it is initialized and metadata for the product is found, then
 * writes the price string and stops.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using System.Collections;
using System.Linq;

public class IAPProductPrice : MonoBehaviour {

    [SerializeField]
    private Text text;
    [SerializeField]
    private bool autoStart = true;

    public IAPManager.ProductCategory productCategory;
    public int num;

    private ProductMetadata metadata;

	// Use this for initialization
	void Start () {
        if (autoStart)
        {
            StartUpdate();
        }
    }

    public void StartUpdate()
    {
        // Clearing metadata lets the poll loop run again, and the text stays blank until a price
        // is found.
        text.text = string.Empty;
        metadata = null;
        StartCoroutine(updateCoroutine());
    }

    private IEnumerator updateCoroutine()
    {
        while (metadata == null)
        {
            updatePriceText();
            if (metadata == null)
            {
                yield return new WaitForSeconds(0.5f);
            }
        }
    }

    private void updatePriceText()
    {
        if (metadata != null)
        {
            return;
        }

        if (!IAPManager.Instance.IsInitialized())
        {
            return;
        }

        switch (productCategory)
        {
            case IAPManager.ProductCategory.RemoveAd:
                metadata = IAPManager.Instance.GetMetadata(IAPManager.IDs.RemoveAd);
                break;

            case IAPManager.ProductCategory.UnlockLevel:
                // Inverts the product map so the configured number becomes the key: if an ID maps
                // to 3, num 3 finds that ID. ToDictionary throws if two IDs share a number, and an
                // unknown num leaves metadata null, so polling goes on.
                var levelDict = IAPManager.UnlockLevels.Keys.ToDictionary(k => IAPManager.UnlockLevels[k]);
                if (levelDict.ContainsKey(num))
                {
                    metadata = IAPManager.Instance.GetMetadata(levelDict[num]);
                }
                break;

            case IAPManager.ProductCategory.Hint:
                var hintDict = IAPManager.HintNums.Keys.ToDictionary(k => IAPManager.HintNums[k]);
                if (hintDict.ContainsKey(num))
                {
                    metadata = IAPManager.Instance.GetMetadata(hintDict[num]);
                }
                break;
        }

        if (metadata != null)
        {
            text.text = metadata.localizedPriceString;
        }
    }
}
