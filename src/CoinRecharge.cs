/*
 * Refills "coincount" in the "MoneyMenu" data toward "coinmax" from the time elapsed since a saved
 * "coinrechargetime" stamp, and shows the countdown to the next coin in timeLabel. Start seeds the
 * stamp if it is empty, then a coroutine checks once per second. A gap of a day or more fills
 * coins to the maximum; otherwise each full rechargeTimeMins adds one coin, capped at the maximum.
 * Each grant resets the stamp to now, saves the game data and asks UI_Option to refresh.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class CoinRecharge : MonoBehaviour {
    public Transform timeLabel;
    public Transform UI_Option;
    public int rechargeTimeMins = 1;

    private JFxData moneyData;

    void Start() {
        moneyData = SingletonMono<UserData>.Instance.gameData.Dic("MoneyMenu");

        if (moneyData.Str("coinrechargetime").Length == 0) {
            DateTime nowtime = DateTime.Now;
            // This format is what DateTime.Parse reads back at the start of RefreshTime.
            moneyData.AddStr("coinrechargetime", nowtime.ToString("yyyy-MM-dd,HH:mm:ss"));
        }

        StartCoroutine(RefreshTime());
    }

    System.Collections.IEnumerator RefreshTime() {
        int coinsmax = 0;
        int coins = 0;
        int addcoins = 0;

        var savetime = DateTime.Parse(moneyData.Str("coinrechargetime"));
        var nextchargetime = savetime.Add(new TimeSpan(0, rechargeTimeMins, 0));

        while (true) {
            var processtime = DateTime.Now - savetime;
            var nexttime = nextchargetime - DateTime.Now;

            // One or more whole days only raises coins to coinmax, never lowers them.
            if (processtime.Days > 0) {
                coinsmax = int.Parse(moneyData.Str("coinmax"));
                coins = int.Parse(moneyData.Str("coincount"));
                if (coins < coinsmax) moneyData.AddStr("coincount", coinsmax.ToString());

                moneyData.AddStr("coinrechargetime", DateTime.Now.ToString("yyyy-MM-dd,HH:mm:ss"));

                SingletonMono<UserData>.Instance.SaveGameData();

                savetime = DateTime.Now;
                nextchargetime = savetime.Add(new TimeSpan(0, rechargeTimeMins, 0));

                UI_Option.GetComponent<UI_Option>().UpdateJsonData();
            }
            else if (processtime.Hours > 0 || processtime.Minutes >= rechargeTimeMins) {
                // Example with rechargeTimeMins 5 and 1h12m elapsed: 1*60/5 = 12 plus 12/5 = 2
                // gives 14 coins, then capped by Mathf.Min. The leftover 2 minutes are dropped
                // because the stamp resets to now, and it resets even when coins were already
                // full.
                addcoins = 0;
                coinsmax = int.Parse(moneyData.Str("coinmax"));
                coins = int.Parse(moneyData.Str("coincount"));

                if (coins < coinsmax) {
                    if (processtime.Hours > 0) {
                        addcoins += processtime.Hours * 60 / rechargeTimeMins;
                    }
                    if (processtime.Minutes >= rechargeTimeMins) {
                        addcoins += processtime.Minutes / rechargeTimeMins;
                    }
                    coins += addcoins;
                    coins = Mathf.Min(coins, coinsmax);

                    moneyData.AddStr("coincount", coins.ToString());
                }

                moneyData.AddStr("coinrechargetime", DateTime.Now.ToString("yyyy-MM-dd,HH:mm:ss"));

                SingletonMono<UserData>.Instance.SaveGameData();

                savetime = DateTime.Now;
                nextchargetime = savetime.Add(new TimeSpan(0, rechargeTimeMins, 0));

                UI_Option.GetComponent<UI_Option>().UpdateJsonData();
            }
            // Only minutes and seconds of the remaining time are shown, so any hour part is not
            // displayed.
            timeLabel.GetComponent<UILabel>().text = SingletonMono<UtilityMethod>.Instance.Format("{0:00}:{1:00}", nexttime.Minutes, nexttime.Seconds);
            yield return new WaitForSeconds(1.0f);
        }
    }
}
