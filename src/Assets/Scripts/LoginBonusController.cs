/*
 * Runs a seven-day login bonus. On the first call on a new local date, it advances the saved day
 * counter, adds that day's hints and saves. It then opens a dialog labelling each day and plays a
 * reveal animation on today's entry. StartLoginBonus must run the check first, because the labels
 * and the animated entry both depend on the updated dailyBonusCurrentDay. The counter is 1-based
 * once a bonus is granted, while presentHintNums and loginBonusDays are indexed from 0, hence the
 * "- 1" offsets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Belravio;

public class LoginBonusController : MonoBehaviour
{
    [SerializeField] private List<LoginBonusDay> loginBonusDays;
    [SerializeField] private GameObject closeButton;
    [SerializeField] private GameObject dialog;

    public void StartLoginBonus()
    {
        if(checkAndUpdateLoginBonusDay())
        {
            dialog.SetActive(true);
            initLoginBonusDays();
            startAnimation();
        }
    }

    public void Close()
    {
        dialog.SetActive(false);
        // cancelAll stops every running LeanTween tween, not just this dialog's, so pending steps
        // of the reveal chain never fire after closing.
        LeanTween.cancelAll();
    }

    private static int[] presentHintNums = new int[] { 10, 10, 10, 10, 10, 10, 10 };

    private bool checkAndUpdateLoginBonusDay()
    {
        // Once seven days are granted, the bonus is over and the dialog never opens again.
        if(SaveController.player.dailyBonusCurrentDay >= 7)
        {
            return false;
        }
        // A missing date is stored as empty, so the comparison below counts the player as not yet
        // rewarded on any date.
        if(string.IsNullOrEmpty(SaveController.player.dailyBonusGetDate))
        {
            SaveController.player.dailyBonusGetDate = string.Empty;
        }

        // Dates are compared as local "yyyyMMdd" strings, so any change of date, even a backward
        // one, counts as a new day.
        var now = DateTime.Now.ToString("yyyyMMdd");
        if(now != SaveController.player.dailyBonusGetDate)
        {
            // Example: day 2 with yesterday's date becomes day 3, today's date is stored, and
            // hintNum grows by presentHintNums[2], which is 10.
            SaveController.player.dailyBonusCurrentDay += 1;
            SaveController.player.dailyBonusGetDate = now;
            SaveController.player.hintNum += presentHintNums[SaveController.player.dailyBonusCurrentDay - 1];
            SaveController.Save();
            return true;
        }
        return false;
    }

    private void initLoginBonusDays()
    {
        foreach(LoginBonusDay loginBonus in loginBonusDays)
        {
            // Entry days are 1-based and compared with the counter after it was advanced: equal
            // means today, one more means tomorrow.
            if(loginBonus.day == SaveController.player.dailyBonusCurrentDay)
            {
                loginBonus.dayText.text = LocalizationManager.Instance.GetText("today");
            }
            else if(loginBonus.day == SaveController.player.dailyBonusCurrentDay + 1)
            {
                loginBonus.dayText.text = LocalizationManager.Instance.GetText("tomorrow");
            }
            else
            {
                var dateText = LocalizationManager.Instance.GetText("date");
                loginBonus.dayText.text = string.Format(dateText, loginBonus.day);
                
                // Days before today are drawn as already received: the present is hidden and the
                // hint icon shown on a tinted background.
                if(loginBonus.day < SaveController.player.dailyBonusCurrentDay)
                {
                    // 受け取ったプレゼント表示
                    loginBonus.hintRectImage.color = new Color(38f / 255f, 160f / 255f, 175f / 255f);
                    loginBonus.presentRT.gameObject.SetActive(false);
                    loginBonus.hintRT.gameObject.SetActive(true);
                }
            }

            // Every entry shows its reward, with day 1 read from index 0; day must be between 1
            // and 7.
            loginBonus.addHintNumText.text = "+" + presentHintNums[loginBonus.day - 1];
        }
    }

    // Particle再生して、LoginBonusをアピールするアニメーション
    private void startAnimation()
    {
        // The list is indexed by counter minus one, so its order must match the day numbers.
        LoginBonusDay loginBonus = loginBonusDays[SaveController.player.dailyBonusCurrentDay - 1];

        // particle再生
        loginBonus.particle.gameObject.SetActive(true);

        // Timeline: wait 0.5 s, shake the present (to 10° in 0.05 s, two ping-pong swings to -10°,
        // back to 0°), wait 0.3 s, shrink it away in 0.35 s, wait 0.3 s, grow the hint in while
        // the close button appears, then start the particle and sound 0.1 s later.
        LeanTween.delayedCall(0.5f, () =>
        {
            // プレゼント揺らす
            LeanTween.rotateZ(loginBonus.presentRT.gameObject, 10f, 0.05f)// 右に10°回転 0.05秒
                     .setOnComplete(()=> 
            {
                LeanTween.rotateZ(loginBonus.presentRT.gameObject, -10f, 0.1f)// 左に10°回転　0.1秒
                         .setLoopPingPong(2) // Loop 2
                         .setOnComplete(()=> 
                {
                    LeanTween.rotateZ(loginBonus.presentRT.gameObject,  0f , 0.05f)// 0°
                             .setOnComplete(()=>
                    {
                        LeanTween.delayedCall(0.3f, () =>
                        {
                            // プレゼント消す
                            LeanTween.scale(loginBonus.presentRT, Vector3.zero, 0.35f)
                                     .setEase(LeanTweenType.easeInBack)
                                     .setOnComplete(()=>
                            {
                                // プレゼント非表示
                                loginBonus.presentRT.gameObject.SetActive(false);

                                LeanTween.delayedCall(0.3f, () =>
                                {
                                    // Scale is zeroed before activation so the hint grows from
                                    // nothing instead of flashing at full size.
                                    loginBonus.hintRT.localScale = Vector3.zero;

                                    // ヒント表示
                                    loginBonus.hintRT.gameObject.SetActive(true);

                                    LeanTween.scale(loginBonus.hintRT, Vector3.one, 0.35f)
                                             .setEase(LeanTweenType.easeOutBack);

                                    // Close表示
                                    closeButton.SetActive(true);

                                    LeanTween.delayedCall(0.1f, () =>
                                    {
                                        // particle再生
                                        loginBonus.particle.Play();

                                        SoundController.PlaySE(SEtype.Hint);
                                    });
                                });
                            });
                        });
                    });
                });
            });
        });
    }
}
