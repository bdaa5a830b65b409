using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Belravio;

/// <summary>
/// ストア画面の管理
/// </summary>
public class StoreController : MonoBehaviour
{
	public GameObject loading;

	public Action onClose;

	/// <summary>
	/// 購入ボタン（商品IDはボタンに設定）
	/// </summary>
	public void PushBuy (string productId)
	{
		loading.SetActive (true);
		IAPManager.Instance.Purchase (productId, (pid, result) => {
			if (result == IAPManager.ResultStatus.Failed) {
				NativeUtilsPlugin.Alert ("Error", LocalizationManager.Instance.GetText ("purchase_failed"));
			}
			loading.SetActive (false);
		});
	}

	/// <summary>
	/// 購入の復元
	/// </summary>
	public void PushRestore ()
	{
		loading.SetActive (true);
		IAPManager.Instance.RestoreTransactions ((result) => loading.SetActive (false));
	}

	public void Close ()
	{
		SceneManager.UnloadSceneAsync ("Store");
		if (onClose != null) {
			onClose ();
		}
	}
}
