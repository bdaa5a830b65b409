/*
 * Offers a hint reward at most once per cooldown. The badge shows when enough time has passed
 * since the stored time, and IncreaseHint grants one hint, stamps the current time, saves and
 * shows a message.
 */
using Belravio;
using UnityEngine;
using UnityEngine.UI;

public class NiceCheckController : MonoBehaviour {
    [SerializeField] private GameObject badge;
    [SerializeField] private GameObject dialog;
    [SerializeField] private Text messageText;
    private void Start()
    {
        if (isEnableNiceCheck())
        {
            badge.SetActive(true);
        }
    }

    public void IncreaseHint()
    {
        if (!isEnableNiceCheck())
        {
            return;
        }

        dialog.SetActive(true);
        // The message is formatted after the increment, so its placeholder shows the new total,
        // for example 4 when the player had 3.
        string message = LocalizationManager.Instance.GetText("increased_hint_message");
        SaveController.player.hintNum += 1;
        SaveController.player.niceCheckTime = System.DateTime.UtcNow.Ticks;
        SaveController.Save();
        messageText.text = string.Format(message, SaveController.player.hintNum);
        SoundController.PlaySE(SEtype.Star);
        badge.SetActive(false);
    }

    private bool isEnableNiceCheck()
    {
        var ticks = System.DateTime.UtcNow.Ticks;

        // Compares UTC tick counts. A new player's stored time is 0, so the first check passes.
        if (ticks - SaveController.player.niceCheckTime > 1728000000000)
        {
            return true;
        }

        return false;
    }
    
}
