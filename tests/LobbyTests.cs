// The lobby (JOBS.md 5-13): the option UI's menu, shop, language, equip, book, option pages, coin recharge.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class LobbyTests : GameTest
{
    /// <summary>
    /// Scene paths are built by plain concatenation, so every prefix ends in a slash. CANCEL is a
    /// complete click command that closes the shop list popup.
    /// </summary>
    const string MENU = "UI_Option/Button/Lobby/", ROW = "UI_Option/Button/LobbyOption/", TOP = "UI_Option/TopMenu/";
    const string LIST = "UI_Option/UI_PopupOption/Scroll View/", CANCEL = "click UI_Option/UI_PopupOption/OpenShopLists/cancelButton";
    const string INFO = "UI_Option/UI_OptionInfo/", LANG = "UI_Option/UI_Popup_Translate/BtnRoot/", BOOK = "UI_Option/UI_Popup_Book/";

    /// <summary>
    /// Returns the names of the scroll view's active direct children, in hierarchy order, so the
    /// array assertions also check the order of the rows. Inactive pooled rows are skipped.
    /// </summary>
    string[] Rows() { return Find(LIST.TrimEnd('/')).transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray(); }
    /// <summary>
    /// A purchase takes two clicks: the first opens a confirm popup named after the item id at the
    /// scene root, and the second presses its OkBtn.
    /// </summary>
    void Buy(string id) { Do("click " + LIST + id, "click " + id + "/Item/OkBtn"); }
    /// <summary>
    /// Writes a past moment in the same comma-separated format that the coin recharge time is
    /// stored in, so a test can pretend the last recharge happened that long ago.
    /// </summary>
    static string Ago(TimeSpan span) { return (DateTime.Now - span).ToString("yyyy-MM-dd,HH:mm:ss"); }
    /// <summary>
    /// Parses that stored format and accepts any time less than 30 seconds old, which allows for
    /// the delay between the lobby saving the time and the check.
    /// </summary>
    static bool IsNow(string time) { return (DateTime.Now - DateTime.ParseExact(time, "yyyy-MM-dd,HH:mm:ss", null)).TotalSeconds < 30; }
    /// <summary>
    /// Returns the AudioSources on SoundMng in component order; the tests treat index 0 as the bgm
    /// source and index 1 as the sfx source.
    /// </summary>
    AudioSource[] Sound() { return Find("SoundMng").GetComponents<AudioSource>(); }

    [Fact]
    public void LobbyMenu_ButtonsSwitchPanels_OptionRowTogglesAndSavesSound_StaffAndHome()
    {
        ToLobby();
        Do("click " + MENU + "Shop");
        // The ACTIVE sprite marks the selected menu button; selecting another button puts the
        // previous one back to NORMAL.
        Assert.Equal("UI_BTN_H198_ACTIVE", SpriteName(MENU + "Shop"));
        Assert.True(Shown("UI_Option/UI_PopupShop"));
        Assert.False(Shown("LobbyScene/MainPanel"));
        Do("click " + MENU + "Book");
        Assert.Equal("UI_BTN_H198_NORMAL", SpriteName(MENU + "Shop"));
        Assert.Equal("UI_BTN_H198_ACTIVE", SpriteName(MENU + "Book"));
        Assert.True(Shown("UI_Option/UI_Popup_Book"));
        Assert.False(Shown("UI_Option/UI_PopupShop"));
        Do("click " + MENU + "Lobby");
        Assert.False(Shown("UI_Option/UI_Popup_Book"));
        Assert.True(Shown("LobbyScene/MainPanel"));

        // The Option page hides the lobby menu buttons and shows the info pager with its PlayBtn.
        Do("click " + MENU + "Option");
        Assert.False(Shown(MENU + "Shop"));
        Assert.True(Shown(INFO + "PlayBtn"));
        // Sound starts on, so neither off marker is visible before the first click.
        Assert.False(Shown(ROW + "Bgm/off") || Shown(ROW + "Sfx/off"));
        Do("click " + ROW + "Bgm");
        // Each toggle is written to the ini save at once, as the strings "False" or "True".
        Assert.Equal("False", Saved("ini").Str("bgm"));
        Do("click " + ROW + "Sfx");
        Assert.Equal("False", Saved("ini").Str("sfx"));
        Assert.True(Sound()[0].mute && Sound()[1].mute && Shown(ROW + "Bgm/off") && Shown(ROW + "Sfx/off"));
        // NGUI's sound volume follows the sfx flag only: it is 0 while sfx is off and returns to 1
        // when sfx is turned back on, while bgm stays muted.
        Assert.Equal(0f, NGUITools.soundVolume);
        Do("click " + ROW + "Sfx");
        Assert.Equal("True", Saved("ini").Str("sfx"));
        Assert.False(Sound()[1].mute || Shown(ROW + "Sfx/off"));
        Assert.Equal(1f, NGUITools.soundVolume);

        // The Staff row toggles its popup, and closing it returns to the info pager.
        Do("click " + ROW + "Staff");
        Assert.True(Shown("UI_Option/UI_Popup_Staff"));
        Do("click " + ROW + "Staff");
        Assert.False(Shown("UI_Option/UI_Popup_Staff"));
        Assert.True(Shown(INFO + "PlayBtn"));
        Do("click " + ROW + "Home");
        Assert.True(Shown("UI_Option/UI_Popup_Translate"));
    }

    [Fact]
    public void LobbyMenu_SavedSoundOffIsAppliedWhenTheLobbyStarts()
    {
        // Both flags are written before the lobby loads, so the mute and the zero volume can only
        // come from reading the save at startup.
        Save("ini").AddStr("bgm", "False");
        Save("ini").AddStr("sfx", "False");
        ToLobby();
        Assert.True(Sound()[0].mute && Sound()[1].mute);
        Assert.Equal(0f, NGUITools.soundVolume);
    }

    [Fact]
    public void ShopLists_TabsListTheirItems_EventOpensFirstBuy_CancelClosesAndCallsBack()
    {
        ToLobby();
        Do("click " + MENU + "Shop", "click UI_Option/UI_PopupShop/Root/GoldLabel");
        // The gold tab lists 101, 102 and 103, and each row shows its price in a different way:
        // 101 uses a chip icon, 102 uses a price icon, and 103 uses a formatted currency label.
        Assert.Equal(new[] { "101", "102", "103" }, Rows());
        Assert.Equal("코인 5개", Text(LIST + "101/TitleLabel"));
        Assert.Equal("ICON_COIN_01", SpriteName(LIST + "101/Icon"));
        Assert.Equal("10", Text(LIST + "101/Price"));
        Assert.True(Shown(LIST + "101/PriceChipIcon") && Shown(LIST + "102/PriceIcon"));
        Assert.Equal("₩1,100", Text(LIST + "103/PriceLabel"));
        Do("click " + TOP + "SoulLabel/button");
        Assert.Equal(new[] { "301", "302" }, Rows());
        Do(CANCEL);

        bool called = false;
        // Opening the item list from code takes a callback, which must run only once the list is
        // cancelled. Host.Frame advances one frame so the rows exist before Rows reads them.
        LobbyMain.m_pOption.ClickCharBuy(() => called = true);
        Host.Frame();
        Assert.Equal(new[] { "401", "501", "601", "602", "603", "604" }, Rows());
        Do(CANCEL);
        Assert.False(Shown("UI_Option/UI_PopupOption"));
        Assert.True(called);

        Do("click " + MENU + "Shop", "click UI_Option/UI_PopupShop/Root/Event");
        // The Event tab skips the list and opens the confirm popup for 701 directly.
        Assert.Equal("첫 구매 꾸러미: 구매할까요?", Text("701/Item/decription"));
    }

    [Fact]
    public void BuyWithChipsOrBeads_SpendsGrantsSavesAndRefreshesTopLabels()
    {
        // Worked totals: coins 20+5=25 against a max of 30. Chips 100−10−50−30=10. Beads
        // 10+3−3=10. Mapae and gosun each go from 1 to 2.
        Save("MoneyMenu").AddStr("coincount", "20");
        ToLobby();
        Do("click " + TOP + "GoldLabel/button");
        Buy("101");                                   // 10 chips -> 5 coins
        Do("click " + TOP + "SoulLabel/button");
        Buy("302");                                   // 50 chips -> 3 beads
        Do("click " + MENU + "Shop", "click UI_Option/UI_PopupShop/Root/ItemLabel");
        Buy("401");                                   // 30 chips -> 1 mapae
        Buy("603");                                   // 3 beads -> 1 gosun
        // The top labels are refreshed after each purchase, not only when the lobby is next
        // loaded.
        Assert.Equal("25 / 30", Text(TOP + "GoldLabel"));
        Assert.Equal("10", Text(TOP + "PieceLabel"));
        Assert.Equal("10", Text(TOP + "SoulLabel"));
        JFxData money = Saved("MoneyMenu"), info = Saved("UserInfo");
        Assert.Equal(new[] { "25", "10", "10", "2", "2" },
            new[] { money.Str("coincount"), money.Str("chipcount"), money.Str("beadcount"), info.Str("mapae"), info.Str("gosun") });
    }

    [Fact]
    public void BuyWithChipsOrBeads_CoinsPastMaxOrTooFewChipsOrBeads_GiveTheNoticeAndSpendNothing()
    {
        Save("MoneyMenu").AddStr("chipcount", "20");
        Save("MoneyMenu").AddStr("beadcount", "4");
        ToLobby();
        // Coins default to 30, which is already the max, so adding 5 more is refused before any
        // chips are spent.
        Do("click " + TOP + "GoldLabel/button", "click " + LIST + "101");
        Assert.Equal("코인이 최대치를 넘습니다.", Text("101/Item/decription"));
        // 20 chips cannot pay for 401, and 4 beads cannot pay for 604. In both cases only the
        // notice text changes.
        Do("click " + MENU + "Shop", "click UI_Option/UI_PopupShop/Root/ItemLabel", "click " + LIST + "401", "click " + LIST + "604");
        Assert.Equal("재화가 부족합니다.", Text("401/Item/decription"));
        Assert.Equal("재화가 부족합니다.", Text("604/Item/decription"));
        // The notice popup offers no No button.
        Assert.Null(Find("604/Item/NoBtn"));
        JFxData money = Saved("MoneyMenu"), info = Saved("UserInfo");
        // Every balance matches its value before the attempts, showing that a refused purchase
        // writes nothing.
        Assert.Equal(new[] { "30", "20", "4", "1", "1" },
            new[] { money.Str("coincount"), money.Str("chipcount"), money.Str("beadcount"), info.Str("mapae"), info.Str("okhwanghoo") });
    }

    [Fact]
    public void BuyWithMoney_UnpaidGivesAFailureNoticeThatRemovesItself_PaidGrantsAndEventIsThenBought()
    {
        ToLobby();
        // IabUnity answers unpaid by default, so confirming a money item fails. The notice then
        // replaces the OkBtn.
        Do("click " + TOP + "PieceLabel/button", "click " + LIST + "202", "click 202/Item/OkBtn");
        Assert.Equal("구매에 실패했습니다.", Text("202/Item/decription"));
        Assert.Null(Find("202/Item/OkBtn"));
        // The failure notice destroys itself after about a second, and the chip count stays at its
        // default of 100.
        Do("wait 1.1");
        Assert.Null(Find("202"));
        Assert.Equal("100", Saved("MoneyMenu").Str("chipcount"));

        // AnswerPaid is static, so the finally block resets it even if a step throws; otherwise a
        // later test would see every purchase succeed.
        IabUnity.AnswerPaid = true;
        try { Do("click " + MENU + "Shop", "click UI_Option/UI_PopupShop/Root/Event", "click 701/Item/OkBtn"); }
        finally { IabUnity.AnswerPaid = false; }
        JFxData money = Saved("MoneyMenu"), info = Saved("UserInfo");
        // The first-buy bundle raises chips from 100 to 400 and beads from 10 to 40, adds a mapae
        // and two sotang, and sets isFirstBuy.
        Assert.Equal(new[] { "400", "40", "2", "2", "True" },
            new[] { money.Str("chipcount"), money.Str("beadcount"), info.Str("mapae"), info.Str("sotang"), info.Str("isFirstBuy") });
        Assert.Equal("400", Text(TOP + "PieceLabel"));
        // Once isFirstBuy is set, reopening the Event tab shows the already-bought notice instead
        // of offering the bundle again.
        Do("click " + MENU + "Shop", "click UI_Option/UI_PopupShop/Root/Event");
        Assert.Equal("이미 구매한 상품입니다.", Text("701/Item/decription"));
    }

    [Fact]
    public void Language_PopupLightsTheCurrentOne_ConfirmSavesAndRestarts_StringsAndLogoFollow()
    {
        ToLobby();
        Do("click " + MENU + "Option", "click " + ROW + "Home");
        // The ffc000 sprite lights the current language and the 4572b6 sprite marks the others.
        // Button 0 is lit by default.
        Assert.Equal("UI_BTN_ffc000_H104", SpriteName(LANG + "0"));
        Assert.Equal("UI_BTN_4572b6_H104", SpriteName(LANG + "4"));
        Do("click " + LANG + "4", "click 4/Item/OkBtn");
        Assert.Equal("ENGLISH", Save("ini").Str("language"));
        // Confirming a language saves it to the ini file and restarts at 00.GameManagers. The wait
        // also requires timeScale to be back at 1, so the restart has fully resumed.
        Assert.True(RunUntil(() => Scene == "00.GameManagers" && Time.timeScale == 1f));
        // Boot loads the game afresh, so the English logo and title must come from the saved ini
        // value.
        Boot();  // restarted before the lobby: the language comes from the file
        ToLobby();
        Assert.Equal("UI_LOGO_EN", SpriteName("LobbyScene/MainPanel/Logo"));
        Assert.Equal("Touch to start", Text("LobbyScene/MainPanel/Title"));
        Assert.Equal("ENGLISH", Saved("ini").Str("language"));
        Do("click " + MENU + "Option", "click " + ROW + "Home");
        Assert.Equal("UI_BTN_ffc000_H104", SpriteName(LANG + "4"));
        Assert.Equal("UI_BTN_4572b6_H104", SpriteName(LANG + "0"));
    }

    [Fact]
    public void Equip_ChoosingACharacterLoadsItsModelAndStats_DraggingTurnsIt()
    {
        // Models are instantiated under CreatePos, so a character swap can be checked by the
        // presence of each clone.
        const string EQ = "UI_Option/UI_Popup_Equip/", POS = EQ + "CharCamera/Camera/CreatePos";
        ToLobby();
        Do("click " + MENU + "Equip");
        Assert.Equal("UI_BTN_ffc000_H104", SpriteName(EQ + "Root/101"));
        Assert.NotNull(Find(POS + "/altoran01(Clone)"));
        Assert.Equal("12", Text(EQ + "SelectInfo/Damage/Label"));
        Do("click " + EQ + "Root/103");
        // Selecting 103 moves the highlight, destroys the previous model, and rewrites all four
        // SelectInfo labels.
        Assert.Equal("UI_BTN_4572b6_H104", SpriteName(EQ + "Root/101"));
        Assert.Equal("UI_BTN_ffc000_H104", SpriteName(EQ + "Root/103"));
        Assert.Null(Find(POS + "/altoran01(Clone)"));
        Assert.NotNull(Find(POS + "/sildai01(Clone)"));
        Assert.Equal(new[] { "실다이", "13", "체력이 오릅니다.", "보통" }, new[] { Text(EQ + "SelectInfo/Select"),
            Text(EQ + "SelectInfo/Damage/Label"), Text(EQ + "SelectInfo/Skill/Label"), Text(EQ + "SelectInfo/State/Label") });
        Assert.NotNull(Find(EQ + "Root/SubIcon/Icon_gosun(Clone)"));
        Assert.Null(Find(EQ + "Root/SubIcon/Icon_chosun(Clone)"));
        // Dragging the info background turns CreatePos: a 90-pixel drag to the left is expected to
        // leave a local y angle of 45°, checked to three decimals.
        Do("drag " + EQ + "SelectInfo/BG -90 0");
        Assert.Equal(45f, Find(POS).transform.localRotation.eulerAngles.y, 3);
    }

    [Fact]
    public void Equip_ReadsThePlayerRowForLevelPlusOne_ArmorAboveFiveIsStrong()
    {
        // With level 3, the stats come from the player row for level 4, giving 16 damage instead
        // of 12. Armor "06" is above five, so the state reads strong.
        Save("UserInfo").AddStr("level", "3");
        Save("UserInven").AddStr("armor", "06");
        ToLobby();
        Do("click " + MENU + "Equip");
        Assert.Equal("16", Text("UI_Option/UI_Popup_Equip/SelectInfo/Damage/Label"));
        Assert.Equal("강함", Text("UI_Option/UI_Popup_Equip/SelectInfo/State/Label"));
    }

    [Fact]
    public void Book_IconPerCharacterAndCharItem12APage_DragMovesTheDot_IconOpensItsInfo()
    {
        const string VIEW = BOOK + "Scroll View/";
        ToLobby();
        Do("click " + MENU + "Book");
        // Twenty-four active icons at twelve per page give two pages, one dot each under Root/0
        // and Root/1.
        string[] icons = Find(BOOK + "Scroll View").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();
        Assert.Equal(24, icons.Length);
        Assert.Contains("CHR_120", icons);
        Assert.Contains("SHOP_604", icons);
        // CHR_113 is expected at the first column's x of −324 shifted by one 1080-wide page, so it
        // opens the second page.
        Assert.Equal(-324f + 1080f, Find(VIEW + "CHR_113").transform.localPosition.x);
        Assert.Equal(Color.white, Find(BOOK + "Root/0").GetComponent<UISprite>().color);
        Assert.Equal(Color.gray, Find(BOOK + "Root/1").GetComponent<UISprite>().color);
        // A 600-pixel drag to the left followed by a release turns to page 1, which swaps the
        // white and gray dots.
        Do("drag " + VIEW + "CHR_101 -600 0", "release " + VIEW + "CHR_101");
        Assert.Equal(Color.gray, Find(BOOK + "Root/0").GetComponent<UISprite>().color);
        Assert.Equal(Color.white, Find(BOOK + "Root/1").GetComponent<UISprite>().color);

        Do("click " + VIEW + "CHR_102");
        Assert.Equal("아라한", Text("CHR_102/Root/Name"));
        Assert.Equal("재빠른 둘째 영웅.", Text("CHR_102/Root/Decription"));
        Do("click CHR_102/Root/Close_Btn");
        Assert.Null(Find("CHR_102"));
        // Closing and reopening the book resets it to page 0.
        Do("click " + BOOK + "OpenShopLists/cancelButton", "click " + MENU + "Book");  // reopened: back to page 0
        Assert.Equal(Color.white, Find(BOOK + "Root/0").GetComponent<UISprite>().color);
        Assert.Equal(Color.gray, Find(BOOK + "Root/1").GetComponent<UISprite>().color);
    }

    /// <summary>
    /// Exactly one of the four info dots has full alpha. Single throws if none or more than one is
    /// lit, which also fails the test.
    /// </summary>
    int LitPage() { return Enumerable.Range(0, 4).Single(i => Find(INFO + "Info/" + i).GetComponent<UISprite>().color.a == 1f); }

    [Fact]
    public void OptionPages_DragMovesTheLitDot_PlayOpensThatPagesAddress()
    {
        ToLobby();
        // A 600-pixel drag to the left moves the pager one page, and PlayBtn then opens the
        // address of that page, which shows up in the host log.
        Do("click " + MENU + "Option", "drag " + INFO + "Scroll View/0 -600 0", "release " + INFO + "Scroll View/0");
        Assert.Equal(1, LitPage());
        Do("click " + INFO + "PlayBtn");
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.Spinner", Log.ToString());
    }

    [Fact]
    public void PageDrag_StopsAtBothEnds_AndADragUnderAPageSnapsBack()
    {
        ToLobby();
        // A 5000-pixel drag stops at the last page, 3. A 400-pixel drag back is less than a page,
        // so the pager snaps back to 3.
        Do("click " + MENU + "Option", "drag " + INFO + "Scroll View/0 -5000 0", "release " + INFO + "Scroll View/0");
        Assert.Equal(3, LitPage());
        Do("drag " + INFO + "Scroll View/3 400 0", "release " + INFO + "Scroll View/3");
        Assert.Equal(3, LitPage());
        // A 5000-pixel drag the other way stops at page 0 rather than going past it.
        Do("drag " + INFO + "Scroll View/3 5000 0", "release " + INFO + "Scroll View/3");
        Assert.Equal(0, LitPage());
    }

    [Fact]
    public void CoinRecharge_AddsACoinPerMinuteElapsed_SavesAndCountsDown()
    {
        Save("MoneyMenu").AddStr("coincount", "20");
        // 3 minutes 10 seconds at one coin per minute adds 3 coins, going from 20 to 23. The
        // recharge time is then saved as now, and the countdown to the next coin reads 00:5x.
        Save("MoneyMenu").AddStr("coinrechargetime", Ago(new TimeSpan(0, 3, 10)));
        ToLobby();
        Assert.Equal("23 / 30", Text(TOP + "GoldLabel"));
        Assert.Equal("23", Saved("MoneyMenu").Str("coincount"));
        Assert.True(IsNow(Saved("MoneyMenu").Str("coinrechargetime")));
        Do("wait 1.1");
        Assert.Matches(@"^00:5\d$", Text(TOP + "GoldLabel/Time"));
    }

    [Fact]
    public void CoinRecharge_StopsAtCoinMax_HoursCount_ADayFillsToTheCap_CoinsAboveTheCapStay()
    {
        // 28 coins plus 5 minutes would give 33, but the result is capped at 30.
        Save("MoneyMenu").AddStr("coincount", "28");
        Save("MoneyMenu").AddStr("coinrechargetime", Ago(TimeSpan.FromMinutes(5)));
        ToLobby();
        Assert.Equal("30 / 30", Text(TOP + "GoldLabel"));
        // Each case reloads the lobby: 2 coins plus 125 minutes is capped at 30, 0 coins plus two
        // days fills to 30, and 35 coins is already above the cap and stays at 35.
        foreach ((string coins, TimeSpan ago, string shown) in new[] { ("2", new TimeSpan(2, 5, 0), "30 / 30"),
            ("0", TimeSpan.FromDays(2), "30 / 30"), ("35", TimeSpan.FromDays(2), "35 / 30") })
        {
            Save("MoneyMenu").AddStr("coincount", coins);
            Save("MoneyMenu").AddStr("coinrechargetime", Ago(ago));
            Do("scene 02.01.lobby");
            Assert.Equal(shown, Text(TOP + "GoldLabel"));
        }
    }

    [Fact]
    public void Save_MissingTimeKeysReadAsEmptyAndAreSetToNow_GiftTimeIsReadBackAndSavedUnderDailyRewardTime()
    {
        // Deleting both time keys from the save file and calling Boot makes the loader treat them
        // as empty.
        string file = Path.Combine(DataPath, "samsingidata.json");
        JObject save = JObject.Parse(File.ReadAllText(file));
        ((JObject)save["UserInfo"]).Remove("dailyrewardtime");
        ((JObject)save["MoneyMenu"]).Remove("coinrechargetime");
        File.WriteAllText(file, save.ToString());
        Boot();
        ToLobby();
        Assert.Equal("30 / 30", Text(TOP + "GoldLabel"));
        // A missing gift time becomes now and is saved under dailyrewardtime in DateTime.ToString
        // form. The missing recharge time is also set to now, and the coins fill to 30.
        Assert.True((DateTime.Now - LobbyMain.m_pAcount.pGiftTime).TotalMinutes < 1);
        Assert.Equal(LobbyMain.m_pAcount.pGiftTime.ToString(), Saved("UserInfo").Str("dailyrewardtime"));
        Assert.True(IsNow(Save("MoneyMenu").Str("coinrechargetime")));

        // A gift time written before the lobby reloads is read back unchanged and saved again in
        // the same form.
        DateTime gift = new DateTime(2024, 5, 6, 7, 8, 9);
        Save("UserInfo").AddStr("dailyrewardtime", gift.ToString());
        Do("scene 02.01.lobby");
        Assert.Equal(gift, LobbyMain.m_pAcount.pGiftTime);
        Assert.Equal(gift.ToString(), Saved("UserInfo").Str("dailyrewardtime"));
    }
}
