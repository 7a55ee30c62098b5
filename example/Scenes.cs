// The scenes and UI prefabs of the start-up, opening and lobby, built in code as their scene files would
// hold them: only the objects, components and Inspector values the scripts look up (FindChild paths,
// public fields). UI roots sit far from the origin, away from the in-game field's colliders.
using System;
using UnityEngine;
using UnityEngine.Events;

public static class Scenes
{
    static readonly Vector3 UI_POS = new Vector3(0, 5000, 0);

    public static void Register()
    {
        Host.RegisterScene("00.GameManagers", BuildGameManagers);
        Host.RegisterScene("01.opening", BuildOpening);
        Host.RegisterScene("02.01.lobby", BuildLobby);
        Host.RegisterScene("02.00.loadlobby", BuildLoadLobby);
        Host.RegisterPrefab("GamePrefabs/UI/UI_PopupOneBtn", () => Popup("UI_PopupOneBtn", "OkBtn"));
        Host.RegisterPrefab("GamePrefabs/UI/UI_PopupTwoBtn", () => Popup("UI_PopupTwoBtn", "OkBtn", "NoBtn"));
        Host.RegisterPrefab("GamePrefabs/UI/UI_PopupNotify", () =>
        {
            // The notice's scale tween plays as soon as it is instantiated; UI_Option hangs its removal on the end.
            GameObject go = Popup("UI_PopupNotify");
            TweenScale ts = Kit.Add<TweenScale>(go.transform, "Item");
            ts.from = Vector3.one * 0.8f;
            ts.duration = 1f;
            return go;
        });
        Host.RegisterPrefab("GamePrefabs/UI/UI_PopupCharInfo", () =>
        {
            GameObject go = Root("UI_PopupCharInfo");
            Kit.Button(go.transform, "Root/Close_Btn", "UI_BTN_CLOSE");
            Kit.Sprite(go.transform, "Root/Icon");
            Kit.Label(go.transform, "Root/Name");
            Kit.Label(go.transform, "Root/Decription");
            return go;
        });
        InGameScene.Register();
    }

    static GameObject Root(string name)
    {
        GameObject go = new GameObject(name);
        go.transform.localPosition = UI_POS;
        return go;
    }

    /// <summary>A message box: Item with a title, a description and the named buttons (each with a "label").</summary>
    static GameObject Popup(string name, params string[] buttons)
    {
        GameObject go = Root(name);
        Kit.Sprite(go.transform, "Item", "UI_POPUP_BG");
        Kit.Label(go.transform, "Item/TitleLabel");
        Kit.Label(go.transform, "Item/decription");
        foreach (string b in buttons)
        {
            Kit.Button(go.transform, "Item/" + b, "UI_BTN_4572b6_H104");
            Kit.Label(go.transform, "Item/" + b + "/label");
        }
        return go;
    }

    // ---- 00.GameManagers: the managers that persist, and the "touch to start" screen ----
    static void BuildGameManagers()
    {
        Transform userData = Kit.Add<UserData>(null, "UserData").transform;
        Transform utility = Kit.Add<UtilityMethod>(null, "UtilityMethod").transform;
        Transform manager = Kit.Add<DontDestroyManager>(null, "DontDestroyManager").transform;
        SceneSwitchManager switcher = Kit.Add<SceneSwitchManager>(null, "SceneSwitchManager");
        GameObject loadingUI = Kit.At(Kit.Path(switcher.transform, "LoadingUI"), 0, 5000);
        Kit.Sprite(loadingUI.transform, "BG", "UI_LOADING_BG");
        Kit.Label(loadingUI.transform, "Label", "Loading...");
        loadingUI.SetActive(false);
        switcher.m_activeUIRoot = loadingUI.transform;

        DontDestroyRegister register = Kit.Add<DontDestroyRegister>(null, "DontDestroyRegister");
        register.destroyList = new System.Collections.Generic.List<Transform> { userData, utility, manager, switcher.transform };

        DataLoadProcess load = Kit.Add<DataLoadProcess>(null, "DataLoadProcess");
        load.transform.localPosition = UI_POS;
        load.destroyRegister = register.transform;
        load.progreesBarUI = Kit.Sprite(load.transform, "ProgressBar", "UI_PROGRESS_BAR").transform;
        GameObject next = Kit.Button(load.transform, "Next", "UI_TOUCH_TO_START");
        LobbyUtil.SetBtnEvent(next, new EventDelegate(load, "NextScene"), null);
        load.nextSprite = next.transform;
        load.NextSceneName = "01.opening";
    }

    // ---- 01.opening: logo, story lines typed one after another, skip ----
    static readonly int[] OPENING_LINES = { 1, 2, 3 };

    static void BuildOpening()
    {
        GameObject root = Root("OpeningScene");
        Transform t = root.transform;
        OpeningScene opening = root.AddComponent<OpeningScene>();
        opening.m_sceneName = "02.01.lobby";
        Kit.Button(t, "Skip", "UI_BTN_SKIP");
        Kit.Label(t, "Skip/Label").gameObject.AddComponent<LocalizationStringUI>().tableIndex = 4;

        // The logo follows the language; its scale tween's end starts the Label_Action below.
        UISprite logo = Kit.Sprite(t, "Logo");
        logo.gameObject.AddComponent<TitleNameTrans>();
        TweenScale logoTween = logo.gameObject.AddComponent<TweenScale>();
        logoTween.from = Vector3.one * 0.5f;

        Label_Action notice = Kit.Label(t, "Notice").gameObject.AddComponent<Label_Action>();
        notice.m_startDelayTime = 1.5f;
        notice.m_endDelayTime = 1f;
        notice.m_iDicriptionID = 5;
        notice.unityEvent = new UnityEvent();
        notice.unityEvent.AddListener(() => Debug.Log("Label_Action: notice shown"));
        logoTween.AddOnFinished(new EventDelegate(notice, "OnPlay"));

        // Each line types its string; a tap on it skips to the next one, the last tap goes to the lobby.
        // Only the first line starts inactive (OpeningScene turns it on); the hand-off in LabelAction.Skip
        // only calls Init on the next line, so the others wait active with an empty label.
        LabelAction[] lines = new LabelAction[OPENING_LINES.Length];
        for (int i = 0; i < lines.Length; i++)
        {
            GameObject line = Kit.At(Kit.Button(t, "Line" + i, "UI_LINE_BG"), 0, 300 - i * 200);
            LabelAction action = line.AddComponent<LabelAction>();
            action.m_iDicriptionID = OPENING_LINES[i];
            action.m_Text = Kit.Label(line.transform, "Text");
            TweenPosition move = action.m_Text.gameObject.AddComponent<TweenPosition>();
            move.from = new Vector3(0, -60, 0);
            move.duration = 5f;
            move.enabled = false;
            line.AddComponent<UIPlayTween>().includeChildren = true;
            lines[i] = action;
        }
        for (int i = 0; i < lines.Length; i++)
        {
            EventDelegate tap;
            if (i + 1 < lines.Length)
            {
                tap = new EventDelegate(lines[i], "Skip");
                tap.parameters[0].obj = lines[i + 1].gameObject;
                tap.parameters[1].value = 0.5f;
            }
            else tap = new EventDelegate(opening, "ClickNextScene");
            EventDelegate.Set(lines[i].GetComponent<UIButton>().onClick, tap);
        }
        lines[0].gameObject.SetActive(false);
        opening.m_pActions = lines;
    }

    // ---- 02.01.lobby: the option UI (top menu, shop, option pages, equip, book, language) and the main panel ----
    static void BuildLobby()
    {
        BuildOptionUI(false);
        LobbyScene lobby = Root("LobbyScene").AddComponent<LobbyScene>();
        Transform panel = Kit.Path(lobby.transform, "MainPanel").transform;
        Kit.Sprite(panel, "Logo").gameObject.AddComponent<TitleNameTrans>();
        Kit.Label(panel, "Title").gameObject.AddComponent<LocalizationStringUI>().tableIndex = 5;
        lobby.m_objMainPanel = panel.gameObject;
    }

    // ---- 02.00.loadlobby: a LoadScene component on its own (register, wait 0.25 s, load the lobby) ----
    static void BuildLoadLobby()
    {
        LoadScene load = Root("LoadScene").AddComponent<LoadScene>();
        Kit.Label(load.transform, "Label", "Loading...");
        // The register keeps its listed object (a tip label) into the lobby.
        GameObject tip = Root("LoadingTip");
        Kit.Label(tip.transform, "Label", "Tip: launch through the boxes");
        load.gameObject.AddComponent<DontDestroyRegister>().destroyList.Add(tip.transform);
        load.destroyRegister = load.transform;
        load.scenename = "02.01.lobby";
    }

    static readonly string[] LOBBY_BTNS = { "Option", "Shop", "Lobby", "Equip", "Book" };
    static readonly string[] HUD_BTNS = { "Option", "Sfx", "Bgm", "Shop", "Lobby" };
    static readonly string[] LOBBY_OPTION_BTNS = { "Option", "Bgm", "Sfx", "Staff", "Home" };
    static readonly string[] SHOP_ROW = { "SaleIcon", "Icon", "PriceChipIcon", "PriceIcon" };

    /// <summary>
    /// The UI_Option object with its whole m_objUI tree (m_objUI is the object itself) and the coin recharge
    /// on its top menu; hud: the in-game HUD (UI_Option also takes it from the scene name).
    /// </summary>
    public static GameObject BuildOptionUI(bool hud)
    {
        GameObject go = Root("UI_Option");
        Transform t = go.transform;
        go.AddComponent<UIRoot>();
        Kit.Add<Camera>(t, "Camera");
        UI_Option option = go.AddComponent<UI_Option>();
        option.m_objUI = go;
        option.m_isHUD = hud;

        foreach (string b in LOBBY_BTNS) Kit.Button(t, "Button/Lobby/" + b, "UI_BTN_H198_NORMAL");
        foreach (string b in HUD_BTNS) Kit.Button(t, "Button/InGameOption/" + b, "UI_BTN_H198_NORMAL");
        foreach (string b in LOBBY_OPTION_BTNS) Kit.Button(t, "Button/LobbyOption/" + b, "UI_BTN_H198_NORMAL");
        foreach (string b in new[] { "InGameOption/Sfx", "InGameOption/Bgm", "LobbyOption/Bgm", "LobbyOption/Sfx" })
            Kit.Sprite(t, "Button/" + b + "/off", "UI_ICON_OFF");

        foreach (string l in new[] { "GoldLabel", "PieceLabel", "SoulLabel" })
        {
            Kit.Label(t, "TopMenu/" + l);
            Kit.Button(t, "TopMenu/" + l + "/button", "UI_BTN_PLUS");
        }
        CoinRecharge recharge = Kit.Add<CoinRecharge>(t, "TopMenu");
        recharge.timeLabel = Kit.Label(t, "TopMenu/GoldLabel/Time").transform;
        recharge.UI_Option = t;
        recharge.rechargeTimeMins = 1;

        // Shop list: the row template is cloned per item.
        Kit.Add<UIScrollView>(t, "UI_PopupOption/Scroll View");
        Transform row = Kit.Button(t, "UI_PopupOption/Scroll View/Item", "UI_SHOP_ROW").transform;
        foreach (string s in SHOP_ROW) Kit.Sprite(row, s);
        foreach (string l in new[] { "TitleLabel", "PriceLabel", "Price" }) Kit.Label(row, l);
        Kit.Button(t, "UI_PopupOption/OpenShopLists/cancelButton", "UI_BTN_CLOSE");
        Kit.Label(t, "UI_PopupOption/OpenShopLists/TitleLabel");

        Kit.Label(t, "UI_PopupShop/Select/Select");
        foreach (string b in new[] { "ItemLabel", "SoulLabel", "PieceLabel", "GoldLabel", "Event", "Vip" })
            Kit.Button(t, "UI_PopupShop/Root/" + b, "UI_SHOP_TAB");
        foreach (string l in new[] { "ItemLabel/ItemLabel", "SoulLabel/Label", "PieceLabel/Label", "GoldLabel/Label", "Event/Title_1" })
            Kit.Label(t, "UI_PopupShop/Root/" + l);

        // Option info: four pages dragged sideways, a dot per page.
        for (int i = 0; i < 4; i++)
        {
            GameObject page = Kit.At(Kit.Sprite(t, "UI_OptionInfo/Scroll View/" + i, "UI_INFO_PAGE_" + i).gameObject, i * 1080, 0);
            page.AddComponent<UIDragScrollView>();
            page.AddComponent<BoxCollider>().size = new Vector3(1000, 1400, 1);
            Kit.Button(page.transform, "Close", "UI_BTN_CLOSE");
            Kit.At(Kit.Sprite(t, "UI_OptionInfo/Info/" + i, "UI_DOT").gameObject, i * 50, 0);
        }
        Kit.Button(t, "UI_OptionInfo/PlayBtn", "UI_BTN_PLAY");

        Kit.Button(t, "UI_Popup_Staff/Close_Btn", "UI_BTN_CLOSE");
        TweenPosition roll = Kit.Add<TweenPosition>(t, "UI_Popup_Staff/Scroll View/GameObject");
        roll.from = new Vector3(0, -1500, 0);
        roll.to = new Vector3(0, 1500, 0);
        roll.duration = 10f;
        Kit.Label(t, "UI_Popup_Staff/Scroll View/GameObject/Label", "STAFF");

        // Equip: a button per PLAYER character, the model under CreatePos, turned by dragging BG.
        Kit.Add<UI_DragRotation>(t, "UI_Popup_Equip");
        for (int i = 0; i < 3; i++) Kit.At(Kit.Button(t, "UI_Popup_Equip/Root/" + i, "UI_BTN_4572b6_H104"), -300 + i * 300, -600);
        Kit.Path(t, "UI_Popup_Equip/Root/SubIcon");
        Kit.Add<Camera>(t, "UI_Popup_Equip/CharCamera/Camera");
        Kit.Path(t, "UI_Popup_Equip/CharCamera/Camera/CreatePos");
        foreach (string s in new[] { "Damage", "Skill", "State" })
        {
            Kit.Label(t, "UI_Popup_Equip/SelectInfo/" + s + "/Name");
            Kit.Label(t, "UI_Popup_Equip/SelectInfo/" + s + "/Label");
        }
        Kit.Sprite(t, "UI_Popup_Equip/SelectInfo/BG", "UI_EQUIP_BG").gameObject.AddComponent<BoxCollider>().size = new Vector3(1000, 800, 1);
        Kit.Label(t, "UI_Popup_Equip/SelectInfo/Type");
        Kit.Label(t, "UI_Popup_Equip/SelectInfo/Select");

        // Book: the icon template and the page dot template are cloned per character.
        Kit.Button(t, "UI_Popup_Book/OpenShopLists/cancelButton", "UI_BTN_CLOSE");
        Kit.Label(t, "UI_Popup_Book/SelectInfo/Select");
        Kit.Add<UIScrollView>(t, "UI_Popup_Book/Scroll View");
        Kit.Button(t, "UI_Popup_Book/Scroll View/Res", "UI_BOOK_SLOT");
        Kit.Sprite(t, "UI_Popup_Book/Scroll View/Res/Icon");
        Kit.Sprite(t, "UI_Popup_Book/Root/res", "UI_DOT");

        Kit.Path(t, "UI_Popup_MapInfo");

        // Language: one button per eString_Trancelate value, in its order.
        Kit.Button(t, "UI_Popup_Translate/Root/CancelBtn", "UI_BTN_CLOSE");
        Kit.Label(t, "UI_Popup_Translate/Root/Label");
        string[] languages = Enum.GetNames(typeof(eString_Trancelate));
        for (int i = 0; i < languages.Length; i++)
        {
            Kit.At(Kit.Button(t, "UI_Popup_Translate/BtnRoot/" + i, "UI_BTN_4572b6_H104"), 0, 400 - i * 200);
            Kit.Label(t, "UI_Popup_Translate/BtnRoot/" + i + "/Label", languages[i]);
        }
        return go;
    }
}
