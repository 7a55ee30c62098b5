/*
 * Runs the option overlay for both the lobby and the in-game HUD. Start binds every button under
 * m_objUI to a click handler, and ActiveMainPanel keeps at most one main panel visible. Account
 * values live on LobbyMain.m_pAcount and are mirrored into the UserData game data. UpdateJsonData
 * reads them back, refreshes the top labels and flushes to storage, while SaveJsonData only writes
 * them into the data tree. A purchase goes from ClickTopMenu to ClickShopItem to a confirm popup,
 * then to CilicItemOk, either directly or through ClickBuyStore and CollbackBuy. The lobby, HUD
 * and shop-close paths all share the m_bOptionOpen toggle.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Registers itself as LobbyMain.m_pOption in Awake, so other scripts reach the overlay through
/// that static. Each handler bound with a string EventDelegate in Start must keep its method name,
/// because the binding is by name.
/// </summary>
public class UI_Option : MonoBehaviour
{
    /// <summary>
    /// Root of the whole overlay hierarchy. Every FindChild path in this class is relative to it,
    /// so renaming a child in the prefab breaks the lookup that uses it.
    /// </summary>
    public GameObject m_objUI;
    /// <summary>
    /// Invoked by the HUD "Lobby" button in ClickHUDOption. When unset, that button only logs.
    /// </summary>
    public EventDelegate m_QuitFunc;
    /// <summary>
    /// The character model currently shown in the equip panel. ClickEquipItem destroys it before
    /// spawning the next, so only one model exists under the create position.
    /// </summary>
    GameObject m_objChracter = null;
    /// <summary>
    /// Rows and icons instantiated for the shop list and the book grid. ClickTopMenu and the Book
    /// case destroy them before building new ones, which keeps repeated opens from stacking
    /// duplicates.
    /// </summary>
    private List<GameObject> m_ListItems = new List<GameObject>();
    /// <summary>
    /// Every panel that ActiveMainPanel may show. Start fills it and hides them all. Any panel left
    /// out of this list is never shown or hidden by ActiveMainPanel.
    /// </summary>
    private List<GameObject> m_ListMainPanels = new List<GameObject>();

    /// <summary>
    /// Shared open or closed state of the option info. It is flipped by the lobby Option button,
    /// the HUD Option button, ClickHUD and ClickLobbyDownDetail, and read when the shop popup
    /// closes to decide whether option info comes back.
    /// </summary>
    private bool m_bOptionOpen;
    /// <summary>
    /// True whenever the active scene is not the lobby scene, as Awake decides. It selects which
    /// close-button handler Start binds and which BGM track plays.
    /// </summary>
    public bool m_isHUD = false;
    GameObject UI_PopupOption;
    /// <summary>
    /// The three button groups "Lobby", "InGameOption" and "LobbyOption", in that order.
    /// ActiveObject shows only the one whose name matches.
    /// </summary>
    List<GameObject> m_ListBtns;
    /// <summary>
    /// Template shop row taken from the popup's scroll view and kept inactive.
    /// CreateTopMenuScrollITem clones it for each entry.
    /// </summary>
    private GameObject m_objResPopup;
    private Dictionary<int, int> m_dicInven = new Dictionary<int, int>();

    /// <summary>
    /// Paging controller for the option info scroll view. Its m_iPage selects the highlighted spot
    /// in ClickDrag and the target in ClickPlayBtn.
    /// </summary>
    private Spring_Controller pOptionSpring;
    /// <summary>
    /// Page indicator sprites, one per drag view child, looked up by the same child name so index i
    /// matches page i.
    /// </summary>
    private List<GameObject> m_ListSpots = new List<GameObject>();
    /// <summary>
    /// Buttons that ColorChange repaints as active or normal. The lobby "Option" button is never
    /// added here, so clicking it paints every listed button normal.
    /// </summary>
    private List<GameObject> m_ListSelectBtn = new List<GameObject>();
    /// <summary>
    /// Character buttons in the equip panel. Start renames each to its character table ID, so
    /// int.Parse of a button's name yields the ID used by ClickEquipItem.
    /// </summary>
    private List<GameObject> m_pListCharBtn = new List<GameObject>();
    /// <summary>
    /// Page dots for the book grid, one per page. They are rebuilt each time the book opens and
    /// recolored by DragBookPage.
    /// </summary>
    private List<GameObject> m_pBookSpotList = new List<GameObject>();
    /// <summary>
    /// Callback fired once when the shop popup closes with the option info closed. It is set by
    /// ClickCharBuy and cleared after it runs.
    /// </summary>
    private CBFunc m_pShopEndCallBack;

    void Awake()
    {
        // Publishes this instance before any Start runs, so other scripts can call into it from
        // their own Start.
        LobbyMain.m_pOption = this;
        // Any scene other than the lobby scene is treated as in-game, which switches handlers and
        // music in Start.
        string scene_name = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        if (scene_name != "02.01.lobby")
        {
            m_isHUD = true;
        }

        // 스마트폰, 윈도우(16:9 비율이 아닌 다른 해상도) 등을 맞추기 위한 처리.
        UIRoot guiRoot = m_objUI.GetComponent<UIRoot>();
        // The UI camera must be a direct child named "Camera" of m_objUI.
        // LobbyUtil.SetScreenResolution receives it together with the UIRoot.
        Camera uiCam = m_objUI.transform.FindChild("Camera").GetComponent<Camera>();
        LobbyUtil.SetScreenResolution(guiRoot, uiCam);
    }

    // Use this for initialization
    void Start()
    {
        // Created here rather than at declaration. ActiveObject, ClickHUDOption and
        // ClickLobbyDownDetail all iterate it, so they must not run before Start.
        m_ListBtns = new List<GameObject>();

        // Cached because the shop list code and ClickCharBuy read its active state and children
        // directly.
        UI_PopupOption = m_objUI.transform.FindChild("UI_PopupOption").gameObject;

        // Top-bar buttons for the lobby. Each click passes its own GameObject, and ClickLobbyBtn
        // switches on that object's name.
        GameObject BtnRoot = m_objUI.transform.FindChild("Button/Lobby").gameObject;
        m_ListBtns.Add(BtnRoot);

        GameObject TopMenu;
        TopMenu = BtnRoot.transform.FindChild("Option").gameObject;
        // The lobby "Option" button is bound but not added to m_ListSelectBtn, unlike its
        // siblings, so it never takes the active sprite.
        LobbyUtil.SetBtnEvent(TopMenu, new EventDelegate(this, "ClickLobbyBtn"), TopMenu);

        TopMenu = BtnRoot.transform.FindChild("Shop").gameObject;
        m_ListSelectBtn.Add(TopMenu);
        LobbyUtil.SetBtnEvent(TopMenu, new EventDelegate(this, "ClickLobbyBtn"), TopMenu);

        TopMenu = BtnRoot.transform.FindChild("Lobby").gameObject;
        m_ListSelectBtn.Add(TopMenu);
        LobbyUtil.SetBtnEvent(TopMenu, new EventDelegate(this, "ClickLobbyBtn"), TopMenu);

        TopMenu = BtnRoot.transform.FindChild("Equip").gameObject;
        m_ListSelectBtn.Add(TopMenu);
        LobbyUtil.SetBtnEvent(TopMenu, new EventDelegate(this, "ClickLobbyBtn"), TopMenu);

        TopMenu = BtnRoot.transform.FindChild("Book").gameObject;
        m_ListSelectBtn.Add(TopMenu);
        LobbyUtil.SetBtnEvent(TopMenu, new EventDelegate(this, "ClickLobbyBtn"), TopMenu);

        // In-game button group. Every button goes to ClickHUDOption, which switches on the button
        // name.
        BtnRoot = m_objUI.transform.FindChild("Button/InGameOption").gameObject;
        m_ListBtns.Add(BtnRoot);

        TopMenu = BtnRoot.transform.FindChild("Option").gameObject;
        LobbyUtil.SetBtnEvent(TopMenu, new EventDelegate(this, "ClickHUDOption"), TopMenu);
        m_ListSelectBtn.Add(TopMenu);

        TopMenu = BtnRoot.transform.FindChild("Sfx").gameObject;
        LobbyUtil.SetBtnEvent(TopMenu, new EventDelegate(this, "ClickHUDOption"), TopMenu);
        m_ListSelectBtn.Add(TopMenu);

        TopMenu = BtnRoot.transform.FindChild("Bgm").gameObject;
        LobbyUtil.SetBtnEvent(TopMenu, new EventDelegate(this, "ClickHUDOption"), TopMenu);
        m_ListSelectBtn.Add(TopMenu);

        TopMenu = BtnRoot.transform.FindChild("Shop").gameObject;
        LobbyUtil.SetBtnEvent(TopMenu, new EventDelegate(this, "ClickHUDOption"), TopMenu);
        m_ListSelectBtn.Add(TopMenu);

        TopMenu = BtnRoot.transform.FindChild("Lobby").gameObject;
        LobbyUtil.SetBtnEvent(TopMenu, new EventDelegate(this, "ClickHUDOption"), TopMenu);
        m_ListSelectBtn.Add(TopMenu);

        // Option sub-menu shown in the lobby. Its buttons go to ClickLobbyDownDetail, which
        // branches on the names Option, Bgm, Sfx, Staff and Home.
        BtnRoot = m_objUI.transform.FindChild("Button/LobbyOption").gameObject;
        m_ListBtns.Add(BtnRoot);

        TopMenu = BtnRoot.transform.FindChild("Option").gameObject;
        LobbyUtil.SetBtnEvent(TopMenu, new EventDelegate(this, "ClickLobbyDownDetail"), TopMenu);

        TopMenu = BtnRoot.transform.FindChild("Bgm").gameObject;
        LobbyUtil.SetBtnEvent(TopMenu, new EventDelegate(this, "ClickLobbyDownDetail"), TopMenu);

        TopMenu = BtnRoot.transform.FindChild("Sfx").gameObject;
        LobbyUtil.SetBtnEvent(TopMenu, new EventDelegate(this, "ClickLobbyDownDetail"), TopMenu);

        TopMenu = BtnRoot.transform.FindChild("Staff").gameObject;
        LobbyUtil.SetBtnEvent(TopMenu, new EventDelegate(this, "ClickLobbyDownDetail"), TopMenu);

        TopMenu = BtnRoot.transform.FindChild("Home").gameObject;
        LobbyUtil.SetBtnEvent(TopMenu, new EventDelegate(this, "ClickLobbyDownDetail"), TopMenu);

        // Option info starts closed. The first Option click flips this to true.
        m_bOptionOpen = false;

        // Resource label buttons pass the parent label object rather than themselves, because
        // ClickTopMenu switches on names such as "GoldLabel".
        TopMenu = m_objUI.transform.FindChild("TopMenu/GoldLabel/button").gameObject;
        BtnRoot = m_objUI.transform.FindChild("TopMenu/GoldLabel").gameObject;
        LobbyUtil.SetBtnEvent(TopMenu, new EventDelegate(this, "ClickTopMenu"), BtnRoot);

        TopMenu = m_objUI.transform.FindChild("TopMenu/PieceLabel/button").gameObject;
        BtnRoot = m_objUI.transform.FindChild("TopMenu/PieceLabel").gameObject;
        LobbyUtil.SetBtnEvent(TopMenu, new EventDelegate(this, "ClickTopMenu"), BtnRoot);

        TopMenu = m_objUI.transform.FindChild("TopMenu/SoulLabel/button").gameObject;
        BtnRoot = m_objUI.transform.FindChild("TopMenu/SoulLabel").gameObject;
        LobbyUtil.SetBtnEvent(TopMenu, new EventDelegate(this, "ClickTopMenu"), BtnRoot);

        // The row template is taken out of the scroll view and disabled so it never shows as a
        // real row. Clones are activated individually.
        m_objResPopup = UI_PopupOption.transform.FindChild("Scroll View/Item").gameObject;
        m_objResPopup.SetActive(false);
        UI_PopupOption.SetActive(false);


        // Loads the account from saved data and refreshes the labels, then writes the parsed
        // values straight back so the data tree holds normalized values, such as the derived
        // coinmax and zero-padded weapon and armor.
        UpdateJsonData();
        SaveJsonData();

        GameObject OptionInfo = m_objUI.transform.FindChild("UI_OptionInfo").gameObject;
        GameObject ScrollView = OptionInfo.transform.FindChild("Scroll View").gameObject;
        // Each draggable page in the option info scroll view gets an event listener. Its matching
        // indicator sits under "Info" with the same child name, so for pages "0".."3" the spots
        // are Info/0..Info/3.
        UIDragScrollView[] _DragScrollViews = ScrollView.transform.GetComponentsInChildren<UIDragScrollView>();
        List<UIEventListener> ListenerList = new List<UIEventListener>();
        for (int i = 0; i < _DragScrollViews.Length; i++)
        {
            ListenerList.Add(_DragScrollViews[i].gameObject.AddComponent<UIEventListener>());
            m_ListSpots.Add(OptionInfo.transform.FindChild("Info/" + _DragScrollViews[i].name).gameObject);
        }
        // The paging component is added at runtime and told the page count. ClickDrag is passed as
        // its page-change callback.
        pOptionSpring = ScrollView.AddComponent<Spring_Controller>();
        pOptionSpring.Init(ListenerList, ClickDrag, ListenerList.Count,0);
        // Called once by hand so the indicators reflect the initial page before any drag happens.
        ClickDrag();

        // The close buttons pass this lobby Option object as their argument, so the handler takes
        // its "Option" branch and toggles the info closed.
        GameObject LobbyOption = m_objUI.transform.FindChild("Button/LobbyOption/Option").gameObject;
        // Lobby closes go through ClickLobbyDownDetail and HUD closes through ClickHUDOption. Both
        // flip m_bOptionOpen and hide UI_OptionInfo when the toggle lands on false.
        if (!m_isHUD)
        {
            BtnRoot = m_objUI.transform.FindChild("UI_OptionInfo/Scroll View/0/Close").gameObject;
            LobbyUtil.SetBtnEvent(BtnRoot, new EventDelegate(this, "ClickLobbyDownDetail"), LobbyOption);
            BtnRoot = m_objUI.transform.FindChild("UI_OptionInfo/Scroll View/1/Close").gameObject;
            LobbyUtil.SetBtnEvent(BtnRoot, new EventDelegate(this, "ClickLobbyDownDetail"), LobbyOption);
            BtnRoot = m_objUI.transform.FindChild("UI_OptionInfo/Scroll View/2/Close").gameObject;
            LobbyUtil.SetBtnEvent(BtnRoot, new EventDelegate(this, "ClickLobbyDownDetail"), LobbyOption);
            BtnRoot = m_objUI.transform.FindChild("UI_OptionInfo/Scroll View/3/Close").gameObject;
            LobbyUtil.SetBtnEvent(BtnRoot, new EventDelegate(this, "ClickLobbyDownDetail"), LobbyOption);
        }
        else
        {
            BtnRoot = m_objUI.transform.FindChild("UI_OptionInfo/Scroll View/0/Close").gameObject;
            LobbyUtil.SetBtnEvent(BtnRoot, new EventDelegate(this, "ClickHUDOption"), LobbyOption);
            BtnRoot = m_objUI.transform.FindChild("UI_OptionInfo/Scroll View/1/Close").gameObject;
            LobbyUtil.SetBtnEvent(BtnRoot, new EventDelegate(this, "ClickHUDOption"), LobbyOption);
            BtnRoot = m_objUI.transform.FindChild("UI_OptionInfo/Scroll View/2/Close").gameObject;
            LobbyUtil.SetBtnEvent(BtnRoot, new EventDelegate(this, "ClickHUDOption"), LobbyOption);
            BtnRoot = m_objUI.transform.FindChild("UI_OptionInfo/Scroll View/3/Close").gameObject;
            LobbyUtil.SetBtnEvent(BtnRoot, new EventDelegate(this, "ClickHUDOption"), LobbyOption);
        }

        BtnRoot = m_objUI.transform.FindChild("UI_OptionInfo/PlayBtn").gameObject;
        // Passing null is enough here, because ClickPlayBtn decides the target from the current
        // scroll page, not from the clicked object.
        LobbyUtil.SetBtnEvent(BtnRoot, new EventDelegate(this, "ClickPlayBtn"), null);

        BtnRoot = m_objUI.transform.FindChild("UI_Popup_Translate/Root/CancelBtn").gameObject;
        // The translate Cancel and staff Close buttons reuse the Option argument, so closing them
        // also flips m_bOptionOpen through the Option branch.
        LobbyUtil.SetBtnEvent(BtnRoot, new EventDelegate(this, "ClickLobbyDownDetail"), LobbyOption);

        BtnRoot = m_objUI.transform.FindChild("UI_Popup_Staff/Close_Btn").gameObject;
        LobbyUtil.SetBtnEvent(BtnRoot, new EventDelegate(this, "ClickLobbyDownDetail"), LobbyOption);

        //번역 기능
        for (int i = 0; i < System.Enum.GetNames(typeof(eString_Trancelate)).Length; ++i)
        {
            Debug.Log(i);
            // Language buttons must be named "0", "1" and so on, one per eString_Trancelate value,
            // and each passes itself so ClickTrancelate can read the index from its name.
            BtnRoot = m_objUI.transform.FindChild("UI_Popup_Translate/BtnRoot/"+i).gameObject;
            LobbyUtil.SetBtnEvent(BtnRoot, new EventDelegate(this, "ClickTrancelate"), BtnRoot);

            string path = string.Empty;
            // The button for the currently selected language gets one sprite and every other
            // button gets the second. Both the shown sprite and the button's normal sprite are
            // set, so hover or press states don't revert it.
            if (i == (int)LobbyMain.eTrancelate)
            {
                path = "UI_BTN_ffc000_H104";
            }
            else
            {
                path = "UI_BTN_4572b6_H104";
            }
            UIButton uibtn = BtnRoot.GetComponent<UIButton>();
            uibtn.tweenTarget.GetComponent<UISprite>().spriteName = path;
            uibtn.normalSprite = path;
        }

        // Shop category buttons reuse ClickTopMenu. Their object names (ItemLabel, SoulLabel,
        // PieceLabel, GoldLabel, Event, Vip) are the switch keys there.
        BtnRoot = m_objUI.transform.FindChild("UI_PopupShop/Root/ItemLabel").gameObject;
        LobbyUtil.SetBtnEvent(BtnRoot, new EventDelegate(this, "ClickTopMenu"), BtnRoot);

        BtnRoot = m_objUI.transform.FindChild("UI_PopupShop/Root/SoulLabel").gameObject;
        LobbyUtil.SetBtnEvent(BtnRoot, new EventDelegate(this, "ClickTopMenu"), BtnRoot);

        BtnRoot = m_objUI.transform.FindChild("UI_PopupShop/Root/PieceLabel").gameObject;
        LobbyUtil.SetBtnEvent(BtnRoot, new EventDelegate(this, "ClickTopMenu"), BtnRoot);

        BtnRoot = m_objUI.transform.FindChild("UI_PopupShop/Root/GoldLabel").gameObject;
        LobbyUtil.SetBtnEvent(BtnRoot, new EventDelegate(this, "ClickTopMenu"), BtnRoot);

        BtnRoot = m_objUI.transform.FindChild("UI_PopupShop/Root/Event").gameObject;
        LobbyUtil.SetBtnEvent(BtnRoot, new EventDelegate(this, "ClickTopMenu"), BtnRoot);

        BtnRoot = m_objUI.transform.FindChild("UI_PopupShop/Root/Vip").gameObject;
        LobbyUtil.SetBtnEvent(BtnRoot, new EventDelegate(this, "ClickTopMenu"), BtnRoot);

        // Only characters whose PlayerType is "PLAYER" get equip buttons, taken in the table's
        // enumeration order.
        List<TableData_Char> CharList = new List<TableData_Char>();
        foreach (TableData_Char item in Table_Char.Getins.pList.Values)
        {
            if (item.PlayerType == "PLAYER")
                CharList.Add(item);
        }

        for (int i = 0; i < CharList.Count; ++i)
        {
            // Equip buttons must exist as children "0".."n-1". After the rename to the character
            // ID, the index-based path no longer matches, so this loop runs only once per
            // instance.
            BtnRoot = m_objUI.transform.FindChild("UI_Popup_Equip/Root/" + i.ToString()).gameObject;
            BtnRoot.name = CharList[i].ID.ToString();
            LobbyUtil.SetBtnEvent(BtnRoot, new EventDelegate(this, "ClickEquipItem"), BtnRoot);

            m_pListCharBtn.Add(BtnRoot);
        }

        // The order here does not matter to ActiveMainPanel, which matches by name, but every path
        // must exist or Start stops at the first missing one.
        m_ListMainPanels.Add(m_objUI.transform.FindChild("UI_PopupOption").gameObject);
        m_ListMainPanels.Add(m_objUI.transform.FindChild("UI_PopupShop").gameObject);
        m_ListMainPanels.Add(m_objUI.transform.FindChild("UI_OptionInfo").gameObject);
        m_ListMainPanels.Add(m_objUI.transform.FindChild("UI_Popup_Staff").gameObject);
        m_ListMainPanels.Add(m_objUI.transform.FindChild("UI_Popup_Equip").gameObject);
        m_ListMainPanels.Add(m_objUI.transform.FindChild("UI_Popup_Book").gameObject);
        m_ListMainPanels.Add(m_objUI.transform.FindChild("UI_Popup_MapInfo").gameObject);
        m_ListMainPanels.Add(m_objUI.transform.FindChild("UI_Popup_Translate").gameObject);


        foreach (GameObject item in m_ListMainPanels)
        {
            item.SetActive(false);
        }


        // In the lobby only the "Lobby" group is shown. In the HUD all three groups start hidden
        // until ClickHUD or the Option button reveals one.
        for (int i = 0; i < m_ListBtns.Count; i++)
        {
            if (!m_isHUD && m_ListBtns[i].name == "Lobby")
                m_ListBtns[i].SetActive(true);
            else
                m_ListBtns[i].SetActive(false);
        }

        // Track 1 plays in-game and track 0 in the lobby.
        if (m_isHUD)
        {
            SoundMng.GetIns.PlayBGM(1);
        }
        else
        {
            SoundMng.GetIns.PlayBGM(0);
        }

        //SFX && BGM
        string key = SingletonMono<UserData>.Instance.gameData.Dic("ini").Str("bgm");
        SoundMng.GetIns.MuteBGM(!bool.Parse(key));

        key = SingletonMono<UserData>.Instance.gameData.Dic("ini").Str("sfx");
        SoundMng.GetIns.MuteSFX(!bool.Parse(key));
        // NGUI's own click sounds follow the SFX setting: full volume when enabled, silent
        // otherwise.
        if (bool.Parse(key))
        {
            NGUITools.soundVolume = 1.0f;
        }
        else
        {
            NGUITools.soundVolume = 0.0f;
        }
        Debug.Log(NGUITools.soundVolume);


        // On the ONE_STORE platform a purchase helper prefab is spawned from Resources.
        if (LobbyMain.ePlatform == ePlatform.ONE_STORE)
        {
            Instantiate(Resources.Load("GamePrefabs/IapSample"));
        }
    }

    /// <summary>
    /// Opens one of four store pages chosen by the option scroll's current page, 0 to 3. Any other
    /// page value does nothing.
    /// </summary>
    void ClickPlayBtn()
    {
        Debug.Log("ClickPlayBtn :" + pOptionSpring.m_iPage);
        switch (pOptionSpring.m_iPage)
        {
            case 0:
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.CatMask");
                break;
            case 1:
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.Spinner");
                break;
            case 2:
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.Crane");
                break;
            case 3:
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.Hangul");
                break;
        }
    }

    /// <summary>
    /// Page-change callback for the option scroll. The spot whose index equals the current page is
    /// fully opaque and the rest are drawn at half alpha. With page 2 of four, spots 0, 1 and 3 get
    /// alpha 0.5. The parameter is unused and defaults to null so Start can call it bare.
    /// </summary>
    void ClickDrag(GameObject _obj = null)
    {
        Debug.Log("ClickDrag");
        for (int i = 0; i < m_ListSpots.Count; ++i)
        {
            if (i == pOptionSpring.m_iPage)
            {
                m_ListSpots[i].GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            }
            else
            {
                m_ListSpots[i].GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
            }
        }
    }

    //create items to topmenu ScrollView;
    void CreateTopMenuScrollITem(List<TableData_Shop> _pList)
    {
        // Showing the option popup through ActiveMainPanel also hides every other main panel,
        // including the shop category panel.
        ActiveMainPanel("UI_PopupOption", true);

        GameObject CancelButton = UI_PopupOption.transform.FindChild("OpenShopLists/cancelButton").gameObject;
        // Rebinding every time keeps one handler. With a null argument ClickTopMenu takes its
        // close branch.
        LobbyUtil.SetBtnEvent(CancelButton, new EventDelegate(this, "ClickTopMenu"), null);

        GameObject ScrollView = UI_PopupOption.transform.FindChild("Scroll View").gameObject;
        // Sprite icons are scaled to this height and keep their atlas aspect ratio.
        float iconSize = 240.0f;
        for (int i = 0; i < _pList.Count; i++)
        {
            TableData_Shop m_data = _pList[i];
            // Rows are cloned from the hidden template and named by shop ID, which ClickShopItem
            // later parses back with int.Parse.
            GameObject temp = GameObject.Instantiate(m_objResPopup) as GameObject;
            temp.SetActive(true);
            temp.name = m_data.ID.ToString();
            temp.transform.parent = ScrollView.transform;
            temp.transform.localScale = Vector3.one;
            // Rows stack downward 385 units apart from y = 592. Row 0 sits at 592, row 1 at 207,
            // row 2 at -178.
            temp.transform.localPosition = new Vector3(0, 592 - (i * 385), 0);

            if(m_data.sale)
            {
                temp.transform.FindChild("SaleIcon").gameObject.SetActive(true);
            }
            else
            {
                temp.transform.FindChild("SaleIcon").gameObject.SetActive(false);
            }

            // An entry with a prefab icon spawns that prefab at x = -235 and hides the sprite
            // icon. Otherwise the sprite icon is resized.
            if (m_data.IconPrefabRes != string.Empty)
            {
                Debug.Log(m_data.Iconres);
                GameObject icon = Instantiate(Resources.Load(m_data.IconPrefabRes)) as GameObject;
                icon.transform.parent = temp.transform;
                icon.transform.localScale = Vector3.one;
                icon.transform.localPosition = new Vector3(-235, 0, 0);
                temp.transform.FindChild("Icon").gameObject.SetActive(false);
            }
            else
            {
                temp.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = m_data.Iconres;
                UISprite dt = temp.transform.FindChild("Icon").GetComponent<UISprite>();
                dt.MakePixelPerfect();
                // Aspect ratio of the atlas sprite. A 300x150 sprite gives 2.0, so it is sized to
                // 480x240. The integer cast truncates fractional widths.
                float width = (float)dt.GetAtlasSprite().width / dt.GetAtlasSprite().height;
                dt.SetDimensions((int)(iconSize * width), (int)iconSize);
                Debug.Log(m_data.ID.ToString() + "_" + ((int)width).ToString() + "_" + dt.localSize.ToString());
            }

            temp.transform.FindChild("TitleLabel").GetComponent<UILabel>().text = Table_String.Getins.GetString(m_data.nameID);

            GameObject ChipIcon = temp.transform.FindChild("PriceChipIcon").gameObject;
            GameObject MoneyIcon = temp.transform.FindChild("PriceIcon").gameObject;
            GameObject MoneyLabel = temp.transform.FindChild("PriceLabel").gameObject;
            ChipIcon.SetActive(false);

            string priceText = string.Empty;
            int price = 0;

            // LobbyUtil.GetPrice fills both the display text and the numeric price for this shop
            // ID.
            LobbyUtil.GetPrice(m_data.ID, ref priceText, ref price);

            // Price display by currency. Real-money items show the formatted price text. Bead
            // items show the bead icon. Anything else is shown as a chip price with the chip icon.
            if (m_data.money > 0)
            {
                MoneyIcon.SetActive(false);
                MoneyLabel.GetComponent<UILabel>().text = priceText;
                temp.transform.FindChild("Price").GetComponent<UILabel>().text = price.ToString();
            }
            else if (m_data.money_bead > 0)
            {
                MoneyLabel.SetActive(false);
                MoneyIcon.SetActive(true);
                temp.transform.FindChild("Price").GetComponent<UILabel>().text = price.ToString();
            }
            else
            {
                MoneyIcon.SetActive(false);
                ChipIcon.SetActive(true);
                MoneyLabel.SetActive(false);
                temp.transform.FindChild("Price").GetComponent<UILabel>().text = price.ToString();
            }

            m_ListItems.Add(temp);
            // Each row passes itself, so ClickShopItem reads the shop ID from the row's name.
            LobbyUtil.SetBtnEvent(temp, new EventDelegate(this, "ClickShopItem"), temp);

        }
        // Resets the scroll so the new list starts at its top rather than at the previous scroll
        // offset.
        ScrollView.GetComponent<UIScrollView>().ResetPosition();
    }

    //자원 버튼 클릭시, Callback
    void ClickTopMenu(GameObject _obj = null, bool _isopenView = false)
    {
        Debug.Log("ClickTopMenu");
        // Asks the lobby scene, when present, to show its main panel again before the shop list
        // replaces it.
        if (LobbyMain.m_pLobbyScene != null)
        {
            LobbyMain.m_pLobbyScene.ActiveMainPanel(true);
        }

        // Earlier rows are destroyed first, so switching categories never leaves stale rows
        // behind. The list itself is not cleared, so it still holds the destroyed references.
        foreach (GameObject item in m_ListItems)
        {
            Destroy(item);
        }

        if (_obj != null)
        {
            switch (_obj.name)
            {
                case "GoldLabel":
                    // Each resource category fills the list from the shop table by type and then
                    // titles the popup. The title is set after creation because
                    // CreateTopMenuScrollITem activates the popup.
                    CreateTopMenuScrollITem(Table_Shop.Getins.GetItems(eSHOP_ITEM_TYPE.COIN));

                    UILabel Titlelabel = UI_PopupOption.transform.FindChild("OpenShopLists/TitleLabel").GetComponent<UILabel>();
                    Titlelabel.text = Table_String.Getins.GetString(1007);
                    break;
                case "PieceLabel":
                    CreateTopMenuScrollITem(Table_Shop.Getins.GetItems(eSHOP_ITEM_TYPE.CHIP));

                    Titlelabel = UI_PopupOption.transform.FindChild("OpenShopLists/TitleLabel").GetComponent<UILabel>();
                    Titlelabel.text = Table_String.Getins.GetString(1008);
                    break;
                case "SoulLabel":
                    CreateTopMenuScrollITem(Table_Shop.Getins.GetItems(eSHOP_ITEM_TYPE.BEAD));
                    Titlelabel = UI_PopupOption.transform.FindChild("OpenShopLists/TitleLabel").GetComponent<UILabel>();
                    Titlelabel.text = Table_String.Getins.GetString(1009);
                    break;
                case "ItemLabel":
                    // The item category gathers MAPAE, SOTANG and CHAR entries from the whole shop
                    // table, in the table's enumeration order.
                    List<TableData_Shop> pList = new List<TableData_Shop>();
                    foreach (TableData_Shop item in Table_Shop.Getins.pDic.Values)
                    {
                        if (item.type == eSHOP_ITEM_TYPE.MAPAE || item.type == eSHOP_ITEM_TYPE.SOTANG || item.type == eSHOP_ITEM_TYPE.CHAR)
                        {
                            pList.Add(item);
                        }
                    }
                    CreateTopMenuScrollITem(pList);

                    Titlelabel = UI_PopupOption.transform.FindChild("OpenShopLists/TitleLabel").GetComponent<UILabel>();
                    Titlelabel.text = Table_String.Getins.GetString(1012);
                    break;
                case "Event":
                    // The first EVENT entry is used. The event can be bought once: when isFirstBuy
                    // is already set, a one-button notice appears instead of the purchase flow.
                    TableData_Shop TempData = Table_Shop.Getins.GetItems(eSHOP_ITEM_TYPE.EVENT)[0];

                    if (LobbyMain.m_pAcount.isFirstBuy)
                    {

                        GameObject ExitItemBox = GameObject.Instantiate(Resources.Load(@"GamePrefabs/UI/UI_PopupOneBtn")) as GameObject;
                        ExitItemBox.name = TempData.ID.ToString();
                        GameObject Btn = ExitItemBox.transform.FindChild(@"Item/OkBtn").gameObject;
                        LobbyUtil.SetBtnEvent(Btn, new EventDelegate(this, "ClickItemCencel"), ExitItemBox);
                        ExitItemBox.transform.FindChild(@"Item/TitleLabel").GetComponent<UILabel>().text = Table_String.Getins.GetString(1001);
                        ExitItemBox.transform.FindChild(@"Item/OkBtn/label").GetComponent<UILabel>().text = Table_String.Getins.GetString(1002);
                        ExitItemBox.transform.FindChild(@"Item/decription").GetComponent<UILabel>().text = Table_String.Getins.GetString(1006);
                    }
                    else
                    {
                        // ClickShopItem reads only the object's name, so a throwaway object named
                        // by the shop ID stands in for a row and is destroyed right after the
                        // call.
                        GameObject obj = new GameObject();
                        obj.name = TempData.ID.ToString();
                        ClickShopItem(obj);
                        Destroy(obj);
                    }
                    break;
                case "Vip":
                    break;

            }
        }
        else
        {
            // Close path: hide the popup, then either restore the option info if it was open, or
            // leave it hidden and fire the pending shop-end callback once.
            UI_PopupOption.SetActive(false);
            if (!_isopenView)
            {
                if (m_bOptionOpen)
                {
                    ActiveMainPanel("UI_OptionInfo", true);
                }
                else
                {
                    ActiveMainPanel("UI_OptionInfo", false);

                    if (m_pShopEndCallBack != null)
                    {
                        m_pShopEndCallBack();
                    }
                    // Cleared after firing, so a later close without a new ClickCharBuy does not
                    // call it again.
                    m_pShopEndCallBack = null;
                }
            }
        }
    }

    //아이템 구매.
    void ClickShopItem(GameObject _obj)
    {
        Debug.Log("ClickShopItem");
        UpdateJsonData();

        int shopId = int.Parse(_obj.name);
        TableData_Shop Temp = Table_Shop.Getins.pDic[shopId];
        GameObject ExitItemBox = null;

        switch (Temp.type)
        {

            case eSHOP_ITEM_TYPE.COIN:
            case eSHOP_ITEM_TYPE.CHIP:
            case eSHOP_ITEM_TYPE.BEAD:
            case eSHOP_ITEM_TYPE.MAPAE:
            case eSHOP_ITEM_TYPE.SOTANG:
            case eSHOP_ITEM_TYPE.CHAR:
            case eSHOP_ITEM_TYPE.EVENT:
            case eSHOP_ITEM_TYPE.VIP:
                if (Temp.type == eSHOP_ITEM_TYPE.EVENT)
                {
                    Destroy(ExitItemBox);
                }

                string priceText = string.Empty;
                int price = 0;

                LobbyUtil.GetPrice(shopId, ref priceText, ref price);

                // The coin check comes first for every type. With coincount 900, coinmax 1000 and
                // an item giving 200 coins, 1100 exceeds the cap, so only a notice appears and
                // nothing is bought.
                if (Temp.coin + LobbyMain.m_pAcount.coincount > LobbyMain.m_pAcount.coinmax)
                {
                    ExitItemBox = GameObject.Instantiate(Resources.Load(@"GamePrefabs/UI/UI_PopupOneBtn")) as GameObject;
                    ExitItemBox.name = Temp.ID.ToString();
                    GameObject Btn = ExitItemBox.transform.FindChild(@"Item/OkBtn").gameObject;
                    LobbyUtil.SetBtnEvent(Btn, new EventDelegate(this, "ClickItemCencel"), ExitItemBox);
                    ExitItemBox.transform.FindChild(@"Item/TitleLabel").GetComponent<UILabel>().text = Table_String.Getins.GetString(1001);
                    ExitItemBox.transform.FindChild(@"Item/OkBtn/label").GetComponent<UILabel>().text = Table_String.Getins.GetString(1002);
                    ExitItemBox.transform.FindChild(@"Item/decription").GetComponent<UILabel>().text = Table_String.Getins.GetString(1028); 
                    return;
                }
                //구매시
                else if (Temp.money > 0)
                {
                    ExitItemBox = GameObject.Instantiate(Resources.Load(@"GamePrefabs/UI/UI_PopupTwoBtn")) as GameObject;
                    ExitItemBox.name = shopId.ToString();
                    GameObject Btn = ExitItemBox.transform.FindChild(@"Item/OkBtn").gameObject;

                    if(LobbyMain.ePlatform == ePlatform.EDITOR)
                    {
                        LobbyUtil.SetBtnEvent(Btn, new EventDelegate(this, "CilicItemOk"), ExitItemBox);
                    }
                    else
                    {
                        LobbyUtil.SetBtnEvent(Btn, new EventDelegate(this, "ClickBuyStore"), ExitItemBox);
                    }
                    ExitItemBox.transform.FindChild(@"Item/OkBtn/label").GetComponent<UILabel>().text = Table_String.Getins.GetString(1003);

                    Btn = ExitItemBox.transform.FindChild(@"Item/NoBtn").gameObject;
                    LobbyUtil.SetBtnEvent(Btn, new EventDelegate(this, "ClickItemCencel"), ExitItemBox);
                    ExitItemBox.transform.FindChild(@"Item/NoBtn/label").GetComponent<UILabel>().text = Table_String.Getins.GetString(1002);

                    ExitItemBox.transform.FindChild(@"Item/TitleLabel").GetComponent<UILabel>().text = Table_String.Getins.GetString(1001);
                    ExitItemBox.transform.FindChild(@"Item/decription").GetComponent<UILabel>().text = Table_String.Getins.GetString(Temp.nameID) + Table_String.Getins.GetString(1004);
                    // Remembered for CollbackBuy, which receives only a bool from the store and
                    // needs this popup to grant the item or dismiss it.
                    m_BuyObject = ExitItemBox;
                }
                else
                {

                    // A cost of 0 means that currency is not charged. A nonzero cost above the
                    // current balance shows a shortage notice and stops.
                    if (Temp.money_chip != 0 && Temp.money_chip > LobbyMain.m_pAcount.chipcount)
                    {
                        ExitItemBox = GameObject.Instantiate(Resources.Load(@"GamePrefabs/UI/UI_PopupOneBtn")) as GameObject;
                        ExitItemBox.name = shopId.ToString();
                        GameObject Btn = ExitItemBox.transform.FindChild(@"Item/OkBtn").gameObject;
                        LobbyUtil.SetBtnEvent(Btn, new EventDelegate(this, "ClickItemCencel"), ExitItemBox);
                        ExitItemBox.transform.FindChild(@"Item/TitleLabel").GetComponent<UILabel>().text = Table_String.Getins.GetString(1001);
                        ExitItemBox.transform.FindChild(@"Item/OkBtn/label").GetComponent<UILabel>().text = Table_String.Getins.GetString(1002);
                        ExitItemBox.transform.FindChild(@"Item/decription").GetComponent<UILabel>().text = Table_String.Getins.GetString(1005);
                        return;
                    }
                    else if (Temp.money_bead != 0 && Temp.money_bead > LobbyMain.m_pAcount.beadcount)
                    {
                        ExitItemBox = GameObject.Instantiate(Resources.Load(@"GamePrefabs/UI/UI_PopupOneBtn")) as GameObject;
                        ExitItemBox.name = shopId.ToString();
                        GameObject Btn = ExitItemBox.transform.FindChild(@"Item/OkBtn").gameObject;
                        LobbyUtil.SetBtnEvent(Btn, new EventDelegate(this, "ClickItemCencel"), ExitItemBox);
                        ExitItemBox.transform.FindChild(@"Item/TitleLabel").GetComponent<UILabel>().text = Table_String.Getins.GetString(1001);
                        ExitItemBox.transform.FindChild(@"Item/OkBtn/label").GetComponent<UILabel>().text = Table_String.Getins.GetString(1002);
                        ExitItemBox.transform.FindChild(@"Item/decription").GetComponent<UILabel>().text = Table_String.Getins.GetString(1005);
                        return;
                    }

                    // Affordable in-game items confirm with two buttons. OK grants through
                    // CilicItemOk, which subtracts the chip and bead costs.
                    ExitItemBox = GameObject.Instantiate(Resources.Load(@"GamePrefabs/UI/UI_PopupTwoBtn")) as GameObject;
                    ExitItemBox.name = shopId.ToString();
                    GameObject Btn2 = ExitItemBox.transform.FindChild(@"Item/OkBtn").gameObject;
                    LobbyUtil.SetBtnEvent(Btn2, new EventDelegate(this, "CilicItemOk"), ExitItemBox);
                    ExitItemBox.transform.FindChild(@"Item/OkBtn/label").GetComponent<UILabel>().text = Table_String.Getins.GetString(1003);

                    Btn2 = ExitItemBox.transform.FindChild(@"Item/NoBtn").gameObject;
                    LobbyUtil.SetBtnEvent(Btn2, new EventDelegate(this, "ClickItemCencel"), ExitItemBox);
                    ExitItemBox.transform.FindChild(@"Item/NoBtn/label").GetComponent<UILabel>().text = Table_String.Getins.GetString(1002);
                    ExitItemBox.transform.FindChild(@"Item/TitleLabel").GetComponent<UILabel>().text = Table_String.Getins.GetString(1001);
                    ExitItemBox.transform.FindChild(@"Item/decription").GetComponent<UILabel>().text = Table_String.Getins.GetString(Temp.nameID) + Table_String.Getins.GetString(1004);
                }


                break;
        }
    }


    /// <summary>
    /// Shows one character in the equip panel. It highlights the chosen button, spawns the model
    /// under the UI camera's create position, and fills the damage, skill and state labels from the
    /// stat table. A null argument picks the first button, whose name is a character ID after
    /// Start.
    /// </summary>
    void ClickEquipItem(GameObject _obj = null)
    {
        // The previous model is destroyed first so the create position never holds two characters.
        if (m_objChracter != null)
        {
            Destroy(m_objChracter);
        }

        Debug.Log("ClickEquipItem");
        List<TableData_Char> CharList = new List<TableData_Char>();
        int m_selectCharterIndex = 0;
        if (_obj == null)
        {
            m_selectCharterIndex = int.Parse(m_pListCharBtn[0].name);
        }
        else
        {
            m_selectCharterIndex = int.Parse(_obj.name);
        }

        // Buttons are matched by name against the selected ID. The match gets the highlight sprite
        // and the rest the default, with both the shown and normal sprite set so states don't
        // revert.
        for (int i = 0; i < m_pListCharBtn.Count; ++i)
        {
            if (m_pListCharBtn[i].name == m_selectCharterIndex.ToString())
            {
                m_pListCharBtn[i].GetComponent<UISprite>().spriteName = "UI_BTN_ffc000_H104";
                m_pListCharBtn[i].GetComponent<UIButton>().normalSprite = "UI_BTN_ffc000_H104";
            }
            else
            {
                m_pListCharBtn[i].GetComponent<UISprite>().spriteName = "UI_BTN_4572b6_H104";
                m_pListCharBtn[i].GetComponent<UIButton>().normalSprite = "UI_BTN_4572b6_H104";
            }
        }
        TableData_Char TempData = Table_Char.Getins.pList[m_selectCharterIndex];
        Debug.Log(m_selectCharterIndex + TempData.Name);
        GameObject UIEquipPannl = m_objUI.transform.FindChild("UI_Popup_Equip").gameObject;
        GameObject TempPos = m_objUI.transform.FindChild("UI_Popup_Equip/CharCamera/Camera/CreatePos").gameObject;

        // The model prefab name joins the character's JsonIndex with the saved armor string, which
        // SaveJsonData pads to two digits, for example index plus "03".
        string name = TempData.JsonIndex + SingletonMono<UserData>.Instance.gameData.Dic("UserInven").Str("armor");

        GameObject tempObj = GameObject.Instantiate(Resources.Load("GamePrefabs/Models/Players/" + name)) as GameObject;

        ///체력, 공격력 스탯 설정.
        string weaponStr = string.Empty;
        string armorStr = string.Empty;
        // Weapon numbers are zero-padded to two digits to form the stat table key: weapon 7 gives
        // "07", weapon 12 gives "12".
        if (LobbyMain.m_pAcount.weapon < 10)
        {
            weaponStr = "0" + LobbyMain.m_pAcount.weapon.ToString();
        }
        else
        {
            weaponStr = LobbyMain.m_pAcount.weapon.ToString();
        }

        // Armor 0 to 5 picks one state label and anything above 5 the other.
        if (LobbyMain.m_pAcount.armor <= 5)
        {
            armorStr = Table_String.Getins.GetString(1024);
        }
        else
        {
            armorStr = Table_String.Getins.GetString(1025);
        }

        Debug.Log(TempData.JsonIndex + weaponStr);
        GameTable pGameTable = new GameTable();
        string str = SingletonMono<UtilityMethod>.Instance.Format("Player/{0}", TempData.JsonIndex + weaponStr);
        // The stat row is read at account level + 1, clamped to 1..m_iMaxLevel, so level 0 reads
        // row 1 and the top level stays at the maximum row.
        int level = Mathf.Clamp(LobbyMain.m_pAcount.level + 1, 1, LobbyMain.m_iMaxLevel);
        SingletonMono<UserData>.Instance.LoadGameTable(str, pGameTable, level.ToString());

        // The loaded row must contain lv, hp, damage and lvupexp as integers. Only damage is
        // shown, and a missing or non-numeric field throws.
        int lvIndex = int.Parse(pGameTable["lv"]);
        int Hp = int.Parse(pGameTable["hp"]);
        int Damage = int.Parse(pGameTable["damage"]);
        int IndexExp = int.Parse(pGameTable["lvupexp"]);
        Debug.Log(Damage);
        //추가 버프?
        int subStrIndex = Table_Shop.Getins.pDic[TempData.SubItemIndex].BuffStringID;
        Debug.Log(Table_String.Getins.GetString(subStrIndex));
        UIEquipPannl.transform.FindChild("SelectInfo/Damage/Name").GetComponent<UILabel>().text = Table_String.Getins.GetString(1021);
        UIEquipPannl.transform.FindChild("SelectInfo/Damage/Label").GetComponent<UILabel>().text = Damage.ToString();
        UIEquipPannl.transform.FindChild("SelectInfo/Skill/Name").GetComponent<UILabel>().text = Table_String.Getins.GetString(1023);
        UIEquipPannl.transform.FindChild("SelectInfo/Skill/Label").GetComponent<UILabel>().text = Table_String.Getins.GetString(subStrIndex);
        UIEquipPannl.transform.FindChild("SelectInfo/State/Name").GetComponent<UILabel>().text = Table_String.Getins.GetString(1022);
        UIEquipPannl.transform.FindChild("SelectInfo/State/Label").GetComponent<UILabel>().text = armorStr;
        GameObject TextureObj = UIEquipPannl.transform.FindChild("SelectInfo/BG").gameObject;
        // The drag-rotation component gets the create position and background object so the model
        // can be turned by dragging.
        UIEquipPannl.GetComponent<UI_DragRotation>().Init(TempPos, TextureObj, Vector3.zero);

        // Every transform in the model, including the root, moves to the "UI" layer so the panel's
        // camera renders it.
        Transform[] Trs = tempObj.transform.GetComponentsInChildren<Transform>();
        foreach (Transform item in Trs)
        {
            item.gameObject.layer = LayerMask.NameToLayer("UI");
        }

        tempObj.transform.parent = TempPos.transform;
        tempObj.transform.localPosition = Vector3.zero;
        tempObj.transform.localScale = Vector3.one;
        // Turned 180 degrees about Y to face the camera.
        tempObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));

        m_objChracter = tempObj;

        GameObject SubIconRoot = UIEquipPannl.transform.FindChild("Root/SubIcon").gameObject;
        // GetComponentsInChildren includes SubIconRoot itself, so the root is skipped and only the
        // earlier icon is destroyed.
        Transform[] trans = SubIconRoot.transform.GetComponentsInChildren<Transform>();

        foreach (Transform item in trans)
        {
            if (SubIconRoot != item.gameObject)
            {
                Destroy(item.gameObject);
            }
        }
        GameObject subTemp = GameObject.Instantiate(Resources.Load(Table_Shop.Getins.pDic[TempData.SubItemIndex].IconPrefabRes)) as GameObject;
        subTemp.transform.parent = SubIconRoot.transform;
        subTemp.transform.localPosition = Vector3.zero;
        subTemp.transform.localScale = Vector3.one * 1.25f;

        UIEquipPannl.transform.FindChild("SelectInfo/Type").GetComponent<UILabel>().text = Table_String.Getins.GetString(107);
        UIEquipPannl.transform.FindChild("SelectInfo/Select").GetComponent<UILabel>().text = Table_String.Getins.GetString(TempData.StringNameID);

    }
    /// <summary>
    /// Book entry objects are named "CHR_&lt;id&gt;" or "SHOP_&lt;id&gt;". The prefix selects the
    /// character or shop table and the number is the key. "CHR_101" reads character 101, and any
    /// other prefix reads the shop table.
    /// </summary>
    void ClickBookItem(GameObject _obj)
    {
        GameObject BookPanel = GameObject.Instantiate(Resources.Load(@"GamePrefabs/UI/UI_PopupCharInfo")) as GameObject;
        BookPanel.name = _obj.name;
        GameObject BtnRoot = BookPanel.transform.FindChild("Root/Close_Btn").gameObject;
        LobbyUtil.SetBtnEvent(BtnRoot, new EventDelegate(this, "ClickItemCencel"), BookPanel);
        string ChapOrChar = _obj.name.Split(new char[] { '_' })[0];
        int indexID = int.Parse(_obj.name.Split(new char[] { '_' })[1]);
        int nameID = 0;
        int decriptionID = 0;
        string resName = string.Empty;

        if (ChapOrChar == "CHR")
        {
            TableData_Char CharData = Table_Char.Getins.pList[indexID];
            nameID = CharData.StringNameID;
            decriptionID = CharData.StringDecriptionID;
            resName = CharData.IconBookRes;
        }
        else
        {
            TableData_Shop ShopData = Table_Shop.Getins.pDic[indexID];
            nameID = ShopData.nameID;
            decriptionID = ShopData.decriptionID;
            resName = ShopData.Iconres;
        }
        //이름 세팅
        BookPanel.transform.FindChild("Root/Icon").GetComponent<UISprite>().spriteName = resName;
        BookPanel.transform.FindChild("Root/Name").GetComponent<UILabel>().text = Table_String.Getins.GetString(nameID);
        BookPanel.transform.FindChild("Root/Decription").GetComponent<UILabel>().text = Table_String.Getins.GetString(decriptionID);
    }
    /// <summary>
    /// Shared close handler for popups: destroys whatever object the button was bound with.
    /// </summary>
    void ClickItemCencel(GameObject _obj)
    {
        Debug.Log("ClickItemCencel");
        GameObject.Destroy(_obj);
    }

    //스토어 연결 처리.
    private void ClickBuyStore(GameObject obj)
    {
        Debug.Log("ClickBuyStore : platform" + LobbyMain.ePlatform);
        BoxCollider CloseItemCover = obj.transform.FindChild(@"Item/OkBtn").GetComponent<BoxCollider>();
        if (CloseItemCover != null)
        {
            CloseItemCover.enabled = false;
        }
        CloseItemCover = obj.transform.FindChild(@"Item/NoBtn").GetComponent<BoxCollider>();
        if (CloseItemCover != null)
        {
            CloseItemCover.enabled = false;
        }

        CBFuncToBool callFrom = new CBFuncToBool(CollbackBuy);

        if (callFrom == null)
        {
            Debug.Log("NUll!!!!!!!!!!!!!!!!!!!!!!!!!!");
        }

        string id_string = string.Empty;

        // Each platform reads its own store product ID from the shop row named by the popup.
        // ONE_STORE also passes the localized item name.
        if (LobbyMain.ePlatform == ePlatform.ANDROID)
        {
            id_string = Table_Shop.Getins.pDic[int.Parse(obj.name)].PlayStoreId;
            IABManager.Getins.BuyProductID(id_string, callFrom);
        }
        else if (LobbyMain.ePlatform == ePlatform.IOS)
        {
            id_string = Table_Shop.Getins.pDic[int.Parse(obj.name)].IOSStoreId;
            IABManager.Getins.BuyProductID(id_string, callFrom);
        }
        //원스토어 결제
        else if (LobbyMain.ePlatform == ePlatform.ONE_STORE)
        {
            id_string = Table_Shop.Getins.pDic[int.Parse(obj.name)].OneStore;
            string item_string =  Table_String.Getins.GetString(Table_Shop.Getins.pDic[int.Parse(obj.name)].nameID);
            IABManager.Getins.BuyProductID(id_string, callFrom, item_string);
        }

    }
    private GameObject m_BuyObject;
    /// <summary>
    /// Store result handler. Success grants through CilicItemOk using the popup saved in
    /// m_BuyObject. Failure destroys that popup and shows a failure notice that removes itself when
    /// its scale tween finishes.
    /// </summary>
    public void CollbackBuy(bool _isBuy)
    {
        Debug.Log("CollbackBuy" + _isBuy);

        if (_isBuy)
        {
            CilicItemOk(m_BuyObject);
        }
        else
        {
            string Name = m_BuyObject.name;
            GameObject.Destroy(m_BuyObject);

            //실패창 생성
            GameObject tmp_Obj = GameObject.Instantiate(Resources.Load(@"GamePrefabs/UI/UI_PopupNotify")) as GameObject;
            tmp_Obj.transform.FindChild(@"Item/TitleLabel").GetComponent<UILabel>().text = Table_String.Getins.GetString(1001);
            tmp_Obj.transform.FindChild(@"Item/decription").GetComponent<UILabel>().text = Table_String.Getins.GetString(1026);
            tmp_Obj.name = Name;
            TweenScale ts = tmp_Obj.transform.FindChild("Item").GetComponent<TweenScale>();
            // Existing finish handlers are cleared so the only one left is ClickItemCencel, which
            // receives the notice object as its parameter and destroys it.
            ts.onFinished.Clear();
            EventDelegate ed = new EventDelegate(this,"ClickItemCencel");
            EventDelegate.Parameter pt = new EventDelegate.Parameter();
            pt.obj = tmp_Obj;
            pt.expectedType = tmp_Obj.GetType();
            ed.parameters[0] = pt;
            ts.AddOnFinished(ed);
        }
        
    }

    //아이템 구매시, 
    public void CilicItemOk(GameObject _obj)
    {
        Debug.Log("CilicItemOk");
        // Reloading first makes the arithmetic apply to the stored balances, not to values changed
        // elsewhere since the last save.
        UpdateJsonData();
        int _id = int.Parse(_obj.name);
        TableData_Shop ShopItem = Table_Shop.Getins.pDic[_id];

        //구매함
        //chip, bead 소모량
        LobbyMain.m_pAcount.chipcount -= ShopItem.money_chip;
        LobbyMain.m_pAcount.beadcount -= ShopItem.money_bead;

        Debug.Log("얻은아이템:" + ShopItem.name);

        //골드
        if (ShopItem.coin > 0)
        {
            LobbyMain.m_pAcount.coincount += ShopItem.coin;
            Debug.Log("얻은코인 : " + ShopItem.coin);
        }
        //조각
        if (ShopItem.chip > 0)
        {
            LobbyMain.m_pAcount.chipcount += ShopItem.chip;
            Debug.Log("얻은칩 : " + ShopItem.chip);
        }
        //구슬
        if (ShopItem.bead > 0)
        {
            LobbyMain.m_pAcount.beadcount += ShopItem.bead;
            Debug.Log("얻은구슬 : " + ShopItem.bead);
        }

        //마패
        if (ShopItem.mapae > 0)
        {
            LobbyMain.m_pAcount.mapae += ShopItem.mapae;
            Debug.Log("얻은마패 : " + ShopItem.mapae);
        }
        //소탕
        if (ShopItem.sotang > 0)
        {
            LobbyMain.m_pAcount.sotang += ShopItem.sotang;
            Debug.Log("얻은불 : " + ShopItem.sotang);
        }

        //캐릭터.
        if (ShopItem.character > 0)
        {
            // CHAR items add to the owned count keyed by the item's shop ID. COUPON items add to
            // character entry 603.
            if (ShopItem.type == eSHOP_ITEM_TYPE.CHAR)
            {
                LobbyMain.m_pAcount.pDicChar[ShopItem.ID].Count += ShopItem.character;
                Debug.Log("얻은케릭터 : " + ShopItem.name);
            }
            if (ShopItem.type == eSHOP_ITEM_TYPE.COUPON)
            {
                LobbyMain.m_pAcount.pDicChar[603].Count += ShopItem.character;
                Debug.Log("얻은케릭터 : " + ShopItem.character);
            }
        }
        if (ShopItem.vip > 0)
        {
            LobbyMain.m_pAcount.isvip = true;
            Debug.Log("vip : " + ShopItem.name);
        }

        // Real-money items show a completion notice that the DelectObj component is set to remove
        // after 1.5.
        if (ShopItem.money > 0)
        {
            GameObject tmp_Obj = GameObject.Instantiate(Resources.Load(@"GamePrefabs/UI/UI_PopupNotify")) as GameObject;
            tmp_Obj.transform.FindChild(@"Item/TitleLabel").GetComponent<UILabel>().text = Table_String.Getins.GetString(1001);
            tmp_Obj.name = this.name;
            tmp_Obj.AddComponent<DelectObj>().Init(1.5f);
            tmp_Obj.transform.FindChild(@"Item/decription").GetComponent<UILabel>().text = Table_String.Getins.GetString(ShopItem.nameID) + Table_String.Getins.GetString(1027);
        }


        // Buying the event item sets isFirstBuy, which later makes the Event button show a notice
        // instead of selling it again.
        if (ShopItem.type == eSHOP_ITEM_TYPE.EVENT)
        {
            LobbyMain.m_pAcount.isFirstBuy = true;
        }

        //데이터 업데이트.
        //Json Date로도 업데이트 처리
        SaveJsonData();
        // UpdateJsonData also refreshes the top labels and calls SaveGameData, so this pair both
        // persists and redisplays the new balances.
        UpdateJsonData();

        GameObject.Destroy(_obj);
    }


    /// <summary>
    /// Language confirm: the popup name holds the language index. The choice is stored under
    /// ini/language and saved, then the game restarts from the manager loading scene so every text
    /// is rebuilt.
    /// </summary>
    public void ClickTrancelateOk(GameObject _obj)
    {
        Debug.Log((eString_Trancelate)int.Parse(_obj.name));
        LobbyMain.eTrancelate = (eString_Trancelate)int.Parse(_obj.name);
        SingletonMono<UserData>.Instance.gameData.Dic("ini").AddStr("language", LobbyMain.eTrancelate.ToString());
        SingletonMono<UserData>.Instance.SaveGameData();
        Destroy(_obj);
        // 언어설정은 처음부터 해야 되므로 로딩 신에서 시작합니다.
        SingletonMono<SceneSwitchManager>.Instance.StartLoadScene("00.GameManagers");
    }
    /// <summary>
    /// Asks for confirmation before changing language. The popup takes the button's name, the
    /// language index, so ClickTrancelateOk can read it.
    /// </summary>
    public void ClickTrancelate(GameObject _obj = null)
    {
        GameObject ExitItemBox = GameObject.Instantiate(Resources.Load(@"GamePrefabs/UI/UI_PopupTwoBtn")) as GameObject;
        ExitItemBox.name = _obj.name;
        GameObject Btn = ExitItemBox.transform.FindChild(@"Item/OkBtn").gameObject;
        LobbyUtil.SetBtnEvent(Btn, new EventDelegate(this, "ClickTrancelateOk"), ExitItemBox);
        ExitItemBox.transform.FindChild(@"Item/OkBtn/label").GetComponent<UILabel>().text = Table_String.Getins.GetString(1003);

        Btn = ExitItemBox.transform.FindChild(@"Item/NoBtn").gameObject;
        LobbyUtil.SetBtnEvent(Btn, new EventDelegate(this, "ClickItemCencel"), ExitItemBox);
        ExitItemBox.transform.FindChild(@"Item/NoBtn/label").GetComponent<UILabel>().text = Table_String.Getins.GetString(1002);
        ExitItemBox.transform.FindChild(@"Item/TitleLabel").GetComponent<UILabel>().text = Table_String.Getins.GetString(1001);
        ExitItemBox.transform.FindChild(@"Item/decription").GetComponent<UILabel>().text = Table_String.Getins.GetString(1014);
    }

    //데이터 저장.
    public void SaveJsonData()
    {
        Debug.Log("SaveJsonData");
        SingletonMono<UserData>.Instance.gameData.Dic("MoneyMenu").AddStr("coincount", LobbyMain.m_pAcount.coincount.ToString());
        SingletonMono<UserData>.Instance.gameData.Dic("MoneyMenu").AddStr("coinmax", LobbyMain.m_pAcount.coinmax.ToString());
        SingletonMono<UserData>.Instance.gameData.Dic("MoneyMenu").AddStr("chipcount", LobbyMain.m_pAcount.chipcount.ToString());
        SingletonMono<UserData>.Instance.gameData.Dic("MoneyMenu").AddStr("beadcount", LobbyMain.m_pAcount.beadcount.ToString());

        SingletonMono<UserData>.Instance.gameData.Dic("UserInfo").AddStr("level", LobbyMain.m_pAcount.level.ToString());
        SingletonMono<UserData>.Instance.gameData.Dic("UserInfo").AddStr("currentexp", LobbyMain.m_pAcount.currentexp.ToString());
        SingletonMono<UserData>.Instance.gameData.Dic("UserInfo").AddStr("sotang", LobbyMain.m_pAcount.sotang.ToString());
        SingletonMono<UserData>.Instance.gameData.Dic("UserInfo").AddStr("mapae", LobbyMain.m_pAcount.mapae.ToString());

        // Each owned character count is stored under its JsonIndex key in UserInfo, the same keys
        // UpdateJsonData reads back.
        foreach (CharterIndexData item in LobbyMain.m_pAcount.pDicChar.Values)
        {
            SingletonMono<UserData>.Instance.gameData.Dic("UserInfo").AddStr(item.JsonIndex, item.Count.ToString());
        }

        SingletonMono<UserData>.Instance.gameData.Dic("UserInfo").AddStr("isFirstBuy", LobbyMain.m_pAcount.isFirstBuy.ToString());
        SingletonMono<UserData>.Instance.gameData.Dic("UserInfo").AddStr("isvip", LobbyMain.m_pAcount.isvip.ToString());

        string integerStr = string.Empty;
        // Weapon and armor are zero-padded to two digits, for example 3 becomes "03".
        // ClickEquipItem uses the saved armor string in the model prefab name.
        if (LobbyMain.m_pAcount.weapon < 10)
            integerStr = "0";
        integerStr += LobbyMain.m_pAcount.weapon.ToString();
        SingletonMono<UserData>.Instance.gameData.Dic("UserInven").AddStr("weapon", integerStr);

        integerStr = string.Empty;
        if (LobbyMain.m_pAcount.armor < 10)
            integerStr = "0";
        integerStr += LobbyMain.m_pAcount.armor.ToString();
        SingletonMono<UserData>.Instance.gameData.Dic("UserInven").AddStr("armor", integerStr);
        // Map key counts are saved as a string list in their list order, and UpdateJsonData parses
        // them back in the same order.
        string[] tempKeyLisr = new string[LobbyMain.m_pAcount.mapkeycount.Count];
        for (int i = 0; i < tempKeyLisr.Length; ++i)
        {
            tempKeyLisr[i] = LobbyMain.m_pAcount.mapkeycount[i].ToString();
        }
        SingletonMono<UserData>.Instance.gameData.Dic("UserInven").AddList("mapkeycount", tempKeyLisr);

        SingletonMono<UserData>.Instance.gameData.Dic("UserInfo").AddStr("dailyrewardtime", LobbyMain.m_pAcount.pGiftTime.ToString());
    }

    /// <summary>
    /// Finds the stage whose jsonIndex equals the saved "selectmap" key and stores its ID. When no
    /// stage matches, selectmap keeps its previous value.
    /// </summary>
    public void LoadSelectMapData()
    {
        string key = SingletonMono<UserData>.Instance.gameData.Dic("UserInfo").Str("selectmap");
        foreach (TableData_Stage item in Table_Stage.Getins.pdic.Values)
        {
            if (item.jsonIndex == key)
            {
                LobbyMain.m_pAcount.selectmap = item.ID;
                break;
            }
        }
    }

    //데이터 갱신.
    public void UpdateJsonData()
    {
        LobbyMain.m_pAcount.level = int.Parse(SingletonMono<UserData>.Instance.gameData.Dic("UserInfo").Str("level"));
        LobbyMain.m_pAcount.currentexp = int.Parse(SingletonMono<UserData>.Instance.gameData.Dic("UserInfo").Str("currentexp"));
        LobbyMain.m_pAcount.sotang = int.Parse(SingletonMono<UserData>.Instance.gameData.Dic("UserInfo").Str("sotang"));
        LobbyMain.m_pAcount.mapae = int.Parse(SingletonMono<UserData>.Instance.gameData.Dic("UserInfo").Str("mapae"));

        LobbyMain.m_pAcount.coincount = int.Parse(SingletonMono<UserData>.Instance.gameData.Dic("MoneyMenu").Str("coincount"));
        // coinmax is not read from saved data but derived from the Table_Level row for the current
        // level, so it follows level changes automatically.
        LobbyMain.m_pAcount.coinmax = Table_Level.Getins.pDic[LobbyMain.m_pAcount.level].CoinMax;
        LobbyMain.m_pAcount.chipcount = int.Parse(SingletonMono<UserData>.Instance.gameData.Dic("MoneyMenu").Str("chipcount"));
        LobbyMain.m_pAcount.beadcount = int.Parse(SingletonMono<UserData>.Instance.gameData.Dic("MoneyMenu").Str("beadcount"));

        //캐릭터 수.
        LobbyMain.m_pAcount.pDicChar.Clear();

        //케릭터 보유 수 기본 4개
        string[] keyarray = { "chosun", "jungsun", "gosun", "okhwanghoo" };
        // Each fixed key is matched to the first shop entry with that JsonIndex. The saved count
        // under the same key fills Count.
        for (int i = 0; i < keyarray.Length; i++)
        {
            CharterIndexData tempCharData = new CharterIndexData();
            TableData_Shop temp = null;
            foreach (TableData_Shop item in Table_Shop.Getins.pDic.Values)
            {
                if (keyarray[i] == item.JsonIndex)
                {
                    temp = item;
                    break;
                }
            }

            tempCharData.JsonIndex = temp.JsonIndex;
            tempCharData.TableID = temp.ID;
            tempCharData.Count = int.Parse(SingletonMono<UserData>.Instance.gameData.Dic("UserInfo").Str(tempCharData.JsonIndex));
            LobbyMain.m_pAcount.pDicChar.Add(tempCharData.TableID, tempCharData);
        }

        LobbyMain.m_pAcount.isvip = bool.Parse(SingletonMono<UserData>.Instance.gameData.Dic("UserInfo").Str("isvip"));
        LobbyMain.m_pAcount.isFirstBuy = bool.Parse(SingletonMono<UserData>.Instance.gameData.Dic("UserInfo").Str("isFirstBuy"));

        LoadSelectMapData();

        LobbyMain.m_pAcount.weapon = int.Parse(SingletonMono<UserData>.Instance.gameData.Dic("UserInven").Str("weapon"));
        LobbyMain.m_pAcount.armor = int.Parse(SingletonMono<UserData>.Instance.gameData.Dic("UserInven").Str("armor"));

        // Cleared before reloading so repeated calls do not append duplicate key counts.
        LobbyMain.m_pAcount.mapkeycount.Clear();
        string[] strArry = SingletonMono<UserData>.Instance.gameData.Dic("UserInven").List("mapkeycount");
        foreach (string item in strArry)
        {
            LobbyMain.m_pAcount.mapkeycount.Add(int.Parse(item));
        }

        string str = SingletonMono<UserData>.Instance.gameData.Dic("UserInfo").Str("dailyrewardtime");
        // A missing reward time is stored as now and used as the account's gift time. Otherwise
        // the saved string is parsed back with DateTime.Parse.
        if (str == string.Empty)
        {
            SingletonMono<UserData>.Instance.gameData.Dic("UserInfo").AddStr("dailyrewardtime", DateTime.Now.ToString());
            LobbyMain.m_pAcount.pGiftTime = DateTime.Now;
        }
        else
        {
            LobbyMain.m_pAcount.pGiftTime = DateTime.Parse(SingletonMono<UserData>.Instance.gameData.Dic("UserInfo").Str("dailyrewardtime"));
        }

        // Gold shows as "count / max", for example "900 / 1000". Chips and beads show their counts
        // alone.
        m_objUI.transform.FindChild("TopMenu/GoldLabel").GetComponent<UILabel>().text =
        LobbyMain.m_pAcount.coincount + " / " + LobbyMain.m_pAcount.coinmax;
        m_objUI.transform.FindChild("TopMenu/PieceLabel").GetComponent<UILabel>().text = LobbyMain.m_pAcount.chipcount.ToString();
        m_objUI.transform.FindChild("TopMenu/SoulLabel").GetComponent<UILabel>().text = LobbyMain.m_pAcount.beadcount.ToString();

        SingletonMono<UserData>.Instance.SaveGameData();
    }

    /// <summary>
    /// Shows only the button group whose name matches _name. The default empty name hides all three
    /// groups.
    /// </summary>
    public void ActiveObject(string _name = "")
    {
        for (int i = 0; i < m_ListBtns.Count; i++)
        {
            if (m_ListBtns[i].name == _name)
            {
                m_ListBtns[i].SetActive(true);
            }
            else
            {
                m_ListBtns[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// HUD entry toggle. Opening shows the in-game buttons, syncs their BGM and SFX "off" marks
    /// through ClickHUDOption with no argument, and shows the option info. Closing changes nothing
    /// but the flag.
    /// </summary>
    public void ClickHUD(GameObject _obj)
    {
        m_bOptionOpen = !m_bOptionOpen;

        if (m_bOptionOpen)
        {
            ActiveObject("InGameOption");
            ClickHUDOption();
            ActiveMainPanel("UI_OptionInfo", true);
        }
    }

    /// <summary>
    /// Opens the shop on the item category and keeps _endFunc until that popup is closed with the
    /// option info closed. When the popup is already showing, this call closes it instead.
    /// </summary>
    public void ClickCharBuy(CBFunc _endFunc = null)
    {
        Debug.Log("ClickCharBuy");
        GameObject CharBtn = m_objUI.transform.FindChild("UI_PopupShop/Root/ItemLabel").gameObject;
        if (!UI_PopupOption.activeSelf)
        {
            ClickTopMenu(CharBtn, false);
            m_pShopEndCallBack = _endFunc;
        }
        else
        {
            //내리기
            ClickTopMenu();
        }
    }

    /// <summary>
    /// In-game button handler. A named button recolors the selection row and acts by name. A null
    /// argument only syncs the BGM and SFX "off" marks in the InGameOption group with the saved
    /// settings.
    /// </summary>
    void ClickHUDOption(GameObject _obj = null)
    {
        Debug.Log("ClickHUDOption");
        if (_obj != null)
        {
            ColorChange(_obj);
            Debug.Log("ClickHUDOption: " + _obj.name);
            switch (_obj.name)
            {
                case "Option":
                    // Toggles which button group is shown and always hides the option info panel.
                    m_bOptionOpen = !m_bOptionOpen;
                    if (m_bOptionOpen)
                    {
                        ActiveObject("InGameOption");
                    }
                    else
                    {
                        ActiveObject();
                    }
                    ActiveMainPanel("UI_OptionInfo", false);
                    break;
                case "Bgm":
                    {
                        // Flips the saved setting. From "True", temp becomes false, music is
                        // muted, the "off" mark shows, and "False" is saved and flushed.
                        string key = SingletonMono<UserData>.Instance.gameData.Dic("ini").Str("bgm");

                        Debug.Log(key);
                        bool temp = !bool.Parse(key);
                        SoundMng.GetIns.MuteBGM(!temp);

                        _obj.transform.FindChild("off").gameObject.SetActive(!temp);
                        Debug.Log(temp.ToString());
                        SingletonMono<UserData>.Instance.gameData.Dic("ini").AddStr("bgm", temp.ToString());
                        SingletonMono<UserData>.Instance.SaveGameData();
                    }
                    break;
                case "Sfx":
                    {
                        string key = SingletonMono<UserData>.Instance.gameData.Dic("ini").Str("sfx");

                        Debug.Log(key);
                        bool temp = !bool.Parse(key);
                        SoundMng.GetIns.MuteSFX(!temp);

                        _obj.transform.FindChild("off").gameObject.SetActive(!temp);
                        Debug.Log(temp.ToString());
                        SingletonMono<UserData>.Instance.gameData.Dic("ini").AddStr("sfx", temp.ToString());
                        SingletonMono<UserData>.Instance.SaveGameData();

                        // key still holds the value from before the flip, so a saved "True" that
                        // just became false sets NGUI sound to 0, matching the new setting.
                        if (!bool.Parse(key))
                        {
                            NGUITools.soundVolume = 1.0f;
                        }
                        else
                        {
                            NGUITools.soundVolume = 0.0f;
                        }
                    }
                    break;
                case "Shop":
                    {
                        // Opens the shop category panel and relabels its buttons from the string
                        // table each time, so the text follows the current language.
                        GameObject popupShop = ActiveMainPanel("UI_PopupShop", true);
                        popupShop.transform.FindChild("Select/Select").GetComponent<UILabel>().text = Table_String.Getins.GetString(1011);
                        popupShop.transform.FindChild("Root/ItemLabel/ItemLabel").GetComponent<UILabel>().text = Table_String.Getins.GetString(1012);
                        popupShop.transform.FindChild("Root/SoulLabel/Label").GetComponent<UILabel>().text = Table_String.Getins.GetString(1009);
                        popupShop.transform.FindChild("Root/GoldLabel/Label").GetComponent<UILabel>().text = Table_String.Getins.GetString(1007);
                        popupShop.transform.FindChild("Root/PieceLabel/Label").GetComponent<UILabel>().text = Table_String.Getins.GetString(1008);
                        popupShop.transform.FindChild("Root/Event/Title_1").GetComponent<UILabel>().text = Table_String.Getins.GetString(1016);
                    }
                    break;

                case "Lobby":
                    if (m_QuitFunc != null)
                    {
                        m_QuitFunc.Execute();
                    }
                    else
                    {
                        Debug.Log("m_LobbyFunc NULL!");
                    }
                    break;
            }
        }
        else
        {
            // Requires the InGameOption group to exist in m_ListBtns, so this runs only after
            // Start.
            GameObject TempObj = null;
            for (int i = 0; i < m_ListBtns.Count; i++)
            {
                if (m_ListBtns[i].name == "InGameOption")
                {
                    TempObj = m_ListBtns[i];
                    break;
                }
            }
            string key = SingletonMono<UserData>.Instance.gameData.Dic("ini").Str("bgm");
            TempObj.transform.FindChild("Bgm/off").gameObject.SetActive(!bool.Parse(key));

            key = SingletonMono<UserData>.Instance.gameData.Dic("ini").Str("sfx");
            TempObj.transform.FindChild("Sfx/off").gameObject.SetActive(!bool.Parse(key));

        }
    }

    /// <summary>
    /// Shows or hides the named panel and hides every other listed panel. It returns the named
    /// panel, or null when no name matches. An empty name therefore hides all panels, and asking
    /// for a panel with _active false hides everything.
    /// </summary>
    public GameObject ActiveMainPanel(string _objName = "", bool _active = false)
    {
        GameObject returnObj = null;

        foreach (GameObject item in m_ListMainPanels)
        {
            if (item.name == _objName)
            {
                returnObj = item;
                if (_active)
                {
                    item.SetActive(true);
                }
                else
                {
                    item.SetActive(false);
                }
            }
            else
            {
                item.SetActive(false);
            }
        }
        return returnObj;
    }

    /// <summary>
    /// Gives the clicked button the active sprite and every other listed button the normal sprite.
    /// Objects not in m_ListSelectBtn never become active, and a click on one resets all the
    /// others.
    /// </summary>
    void ColorChange(GameObject _obj)
    {
        foreach (GameObject item in m_ListSelectBtn)
        {
            if (_obj == item)
            {
                item.GetComponent<UISprite>().spriteName = "UI_BTN_H198_ACTIVE";
                item.GetComponent<UIButton>().normalSprite = "UI_BTN_H198_ACTIVE";
            }
            else
            {
                item.GetComponent<UISprite>().spriteName = "UI_BTN_H198_NORMAL";
                item.GetComponent<UIButton>().normalSprite = "UI_BTN_H198_NORMAL";
            }
        }
    }

    /// <summary>
    /// Lobby top-bar handler. It restores the lobby scene's main panel first, then branches on the
    /// button name. Shop, Equip and Book hide that scene panel again while showing their own popup.
    /// </summary>
    void ClickLobbyBtn(GameObject _obj)
    {
        Debug.Log("ClickLobbyBtn: " + _obj.name);

        ColorChange(_obj);

        if (LobbyMain.m_pLobbyScene != null)
        {
            LobbyMain.m_pLobbyScene.ActiveMainPanel(true);
        }

        switch (_obj.name)
        {
            case "Option":
                {
                    // The info panel is shown before the toggle. On the closing click the button
                    // group swaps back to Lobby while the info panel stays visible.
                    ActiveMainPanel("UI_OptionInfo", true);
                    m_bOptionOpen = !m_bOptionOpen;
                    if (m_bOptionOpen)
                    {
                        ActiveObject("LobbyOption");
                        ClickLobbyDownDetail();
                    }
                    else
                    {
                        ActiveObject("Lobby");
                    }
                    Debug.Log("m_bOptionOpen: " + m_bOptionOpen);
                }
                break;
            case "Shop":
                {
                    if (LobbyMain.m_pLobbyScene != null)
                    {
                        LobbyMain.m_pLobbyScene.ActiveMainPanel(false);
                    }
                    GameObject popupShop = ActiveMainPanel("UI_PopupShop", true);
                    popupShop.transform.FindChild("Select/Select").GetComponent<UILabel>().text = Table_String.Getins.GetString(1011);
                    popupShop.transform.FindChild("Root/ItemLabel/ItemLabel").GetComponent<UILabel>().text = Table_String.Getins.GetString(1012);
                    popupShop.transform.FindChild("Root/SoulLabel/Label").GetComponent<UILabel>().text = Table_String.Getins.GetString(1009);
                    popupShop.transform.FindChild("Root/GoldLabel/Label").GetComponent<UILabel>().text = Table_String.Getins.GetString(1007);
                    popupShop.transform.FindChild("Root/PieceLabel/Label").GetComponent<UILabel>().text = Table_String.Getins.GetString(1008);
                    popupShop.transform.FindChild("Root/Event/Title_1").GetComponent<UILabel>().text = Table_String.Getins.GetString(1016);
                }
                break;
            case "Lobby":
                // Syncs the sub-menu sound marks, then hides every main panel.
                ClickLobbyDownDetail();
                ActiveMainPanel("");
                break;
            case "Equip":
                {
                    GameObject Temp = m_objUI.transform.FindChild("UI_Popup_Equip").gameObject;
                    // A second click on Equip closes the open panel. Otherwise the panel opens on
                    // the first character button.
                    if (Temp.activeSelf)
                    {
                        ActiveMainPanel("UI_Popup_Equip");
                    }
                    else
                    {
                        if (LobbyMain.m_pLobbyScene != null)
                        {
                            LobbyMain.m_pLobbyScene.ActiveMainPanel(false);
                        }

                        ActiveMainPanel("UI_Popup_Equip", true);
                        ClickEquipItem(m_pListCharBtn[0]);
                    }
                    break;
                }
            case "Book":
                {
                    // Clears shop rows or a previous book grid before the book panel toggles or
                    // rebuilds.
                    foreach (GameObject item in m_ListItems)
                    {
                        Destroy(item);
                    }

                    GameObject Temp = m_objUI.transform.FindChild("UI_Popup_Book").gameObject;
                    if (Temp.activeSelf)
                    {
                        ActiveMainPanel("UI_Popup_Book");
                    }
                    else
                    {
                        if (LobbyMain.m_pLobbyScene != null)
                        {
                            LobbyMain.m_pLobbyScene.ActiveMainPanel(false);
                        }
                        ActiveMainPanel("UI_Popup_Book", true);

                        // Old page dots are destroyed and the list cleared so a reopened book
                        // starts with exactly one dot per page.
                        if (m_pBookSpotList.Count > 0)
                        {
                            foreach (GameObject item in m_pBookSpotList)
                            {
                                Destroy(item);
                            }
                            m_pBookSpotList.Clear();
                        }

                        GameObject cancelButton = Temp.transform.FindChild("OpenShopLists/cancelButton").gameObject;
                        // The book's cancel button re-sends the Book button to this handler. The
                        // panel is active then, so the Book case closes it.
                        LobbyUtil.SetBtnEvent(cancelButton, new EventDelegate(this, "ClickLobbyBtn"), _obj);

                        Temp.transform.FindChild("SelectInfo/Select").GetComponent<UILabel>().text = Table_String.Getins.GetString(59);

                        GameObject res = Temp.transform.FindChild("Scroll View/Res").gameObject;
                        res.SetActive(false);
                        GameObject ScrollView = Temp.transform.FindChild("Scroll View").gameObject;

                        int _Page = 0;
                        int _Index = 0;
                        List<UIEventListener> ListenerList = new List<UIEventListener>();

                        //spot init
                        GameObject spot = Temp.transform.FindChild("Root/res").gameObject;
                        spot.SetActive(false);

                        // Dot "0" always exists for the first page. Further dots are added only
                        // when another page actually starts.
                        GameObject bookSpot = GameObject.Instantiate(spot) as GameObject;
                        bookSpot.SetActive(true);
                        bookSpot.name = "0";
                        bookSpot.transform.parent = Temp.transform.FindChild("Root");
                        bookSpot.transform.localScale = Vector3.one;
                        bookSpot.transform.localPosition = Vector3.zero;
                        m_pBookSpotList.Add(bookSpot);

                        List<int> _idList = new List<int>();
                        List<string> _resNameList = new List<string>();
                        List<string> _chapChar = new List<string>();

                        // Book entries list every character first, then every CHAR-type shop item,
                        // with the "CHR" or "SHOP" prefix that ClickBookItem splits on.
                        foreach (TableData_Char CharData in Table_Char.Getins.pList.Values)
                        {
                            _idList.Add(CharData.ID);
                            _resNameList.Add(CharData.IconBookRes);
                            _chapChar.Add("CHR");
                        }

                        foreach (TableData_Shop ShopData in Table_Shop.Getins.pDic.Values)
                        {
                            if (ShopData.type != eSHOP_ITEM_TYPE.CHAR)
                            {
                                continue;
                            }
                            _idList.Add(ShopData.ID);
                            _resNameList.Add(ShopData.Iconres);
                            _chapChar.Add("SHOP");
                        }

                        int IconCount = 0;
                        //icon set
                        for (int i = 0; i < _idList.Count; ++i)
                        {
                            GameObject Temp2 = GameObject.Instantiate(res) as GameObject;
                            Temp2.SetActive(true);
                            Temp2.name = _chapChar[i] + "_" + _idList[i].ToString();
                            Temp2.transform.parent = ScrollView.transform;
                            Temp2.transform.localScale = Vector3.one;

                            // Pages hold 4 rows of 3, 314 apart in x and 270 in y, and each page
                            // is offset 1080 in x. Entry 4 of page 0 lands at (-10, 260). Entry 0
                            // of page 1 lands at (756, 530).
                            float iconCountX = -324 + 314 * (IconCount % 3);
                            float iconCountY = 530 - 270 * (IconCount / 3);
                            iconCountX += _Page * 1080;
                            Temp2.transform.localPosition = new Vector3(iconCountX, iconCountY, 0);

                            Temp2.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = _resNameList[i];
                            m_ListItems.Add(Temp2);
                            LobbyUtil.SetBtnEvent(Temp2, new EventDelegate(this, "ClickBookItem"), Temp2);
                            IconCount++;
                            _Index++;

                            // After the twelfth entry on a page, the count resets and the page
                            // advances. A new dot is made only when entries remain, so exactly 12
                            // entries give one page and no extra dot.
                            if ((IconCount / 12) > 0)
                            {
                                _Page++;
                                IconCount = 0;
                                if (_idList.Count > _Index)
                                {
                                    bookSpot = GameObject.Instantiate(spot) as GameObject;
                                    bookSpot.SetActive(true);
                                    bookSpot.GetComponent<UISprite>().color = Color.gray;
                                    bookSpot.transform.parent = Temp.transform.FindChild("Root");
                                    bookSpot.transform.localScale = Vector3.one;
                                    bookSpot.transform.localPosition = new Vector3(_Page * 50, 0, 0);
                                    bookSpot.name = _Page.ToString();
                                    m_pBookSpotList.Add(bookSpot);
                                }
                            }

                            // Dot 0 is the current page at open, so it stays white while later
                            // dots start gray.
                            m_pBookSpotList[0].GetComponent<UISprite>().color = Color.white;
                                
                            ListenerList.Add(Temp2.AddComponent<UIEventListener>());
                        }

                        // The paging component is reused across opens and added only once. It
                        // receives every entry's listener and the page count, where a partly
                        // filled last page counts: 14 entries give 2 pages and 12 entries give 1.
                        Spring_Controller bookSpring = ScrollView.GetComponent<Spring_Controller>();
                        if (bookSpring == null)
                            bookSpring = ScrollView.AddComponent<Spring_Controller>();
                        // A partly filled last page counts as a page.
                        bookSpring.Init(ListenerList, DragBookPage, IconCount > 0 ? _Page + 1 : _Page,0);                       
                        // Dots sit 50 apart starting at 0, so shifting Root by half the last dot's
                        // x centers them. With three dots the last is at 100 and Root moves to x =
                        // -50.
                        Temp.transform.FindChild("Root").localPosition = new Vector3(-m_pBookSpotList[m_pBookSpotList.Count-1].transform.localPosition.x / 2, -486, 0);
                    }
                    break;
                }
        }
    }
    /// <summary>
    /// Page-change callback for the book scroll. It reads the current page from the scroll's paging
    /// component and paints that dot white and the others gray.
    /// </summary>
    void DragBookPage(GameObject obj)
    {
        GameObject Temp = m_objUI.transform.FindChild("UI_Popup_Book").gameObject;
        int _Page = Temp.transform.FindChild("Scroll View").GetComponent<Spring_Controller>().m_iPage;

        for (int i = 0; i < m_pBookSpotList.Count; ++i)
        {
            if(i == _Page)
            {
                m_pBookSpotList[i].GetComponent<UISprite>().color = Color.white;
            }
            else
            {
                m_pBookSpotList[i].GetComponent<UISprite>().color = Color.gray;
            }
        }
    }

  

    /// <summary>
    /// Lobby option sub-menu handler. A named button toggles the option info, flips BGM or SFX, or
    /// opens and closes the staff or language panel. A null argument only syncs the "off" marks in
    /// the LobbyOption group with saved settings.
    /// </summary>
    void ClickLobbyDownDetail(GameObject _obj = null)
    {
        if (_obj != null)
        {
            Debug.Log("ClickLobbyDetail: " + _obj.name);
            switch (_obj.name)
            {
                case "Option":
                    // Unlike the lobby top-bar Option, this branch shows or hides the info panel
                    // together with the group swap, which is how the close and cancel buttons
                    // bound in Start close the panel.
                    m_bOptionOpen = !m_bOptionOpen;
                    if (m_bOptionOpen)
                    {
                        ActiveObject("LobbyOption");
                        ActiveMainPanel("UI_OptionInfo", true);
                    }
                    else
                    {
                        ActiveObject("Lobby");
                        ActiveMainPanel("UI_OptionInfo", false);
                    }
                    break;
                case "Bgm":
                    {
                        // Same flip as the HUD branch: the saved string is inverted, applied to
                        // the mute, shown as the "off" mark and flushed.
                        string key = SingletonMono<UserData>.Instance.gameData.Dic("ini").Str("bgm");

                        Debug.Log(key);
                        bool temp = !bool.Parse(key);
                        SoundMng.GetIns.MuteBGM(!temp);

                        _obj.transform.FindChild("off").gameObject.SetActive(!temp);
                        Debug.Log(temp.ToString());
                        SingletonMono<UserData>.Instance.gameData.Dic("ini").AddStr("bgm", temp.ToString());
                        SingletonMono<UserData>.Instance.SaveGameData();
                    }
                    break;
                case "Sfx":
                    {
                        string key = SingletonMono<UserData>.Instance.gameData.Dic("ini").Str("sfx");

                        Debug.Log(key);
                        bool temp = !bool.Parse(key);
                        SoundMng.GetIns.MuteSFX(!temp);

                        _obj.transform.FindChild("off").gameObject.SetActive(!temp);
                        Debug.Log(temp.ToString());
                        SingletonMono<UserData>.Instance.gameData.Dic("ini").AddStr("sfx", temp.ToString());
                        SingletonMono<UserData>.Instance.SaveGameData();

                        // key is the value from before the flip. A previous "False" means SFX is
                        // now on, so NGUI sound returns to full volume.
                        if (!bool.Parse(key))
                        {
                            NGUITools.soundVolume = 1.0f;
                        }
                        else
                        {
                            NGUITools.soundVolume = 0.0f;
                        }
                    }
                    break;
                case "Staff":
                    {
                        GameObject UiStaff = m_objUI.transform.FindChild("UI_Popup_Staff").gameObject;
                        // Opening the staff panel restarts its credits tween from the start. A
                        // second press closes it and brings back the option info.
                        if (!UiStaff.activeSelf)
                        {
                            ActiveMainPanel("UI_Popup_Staff", true);
                            TweenPosition temp = UiStaff.transform.FindChild("Scroll View/GameObject").GetComponent<TweenPosition>();
                            temp.ResetToBeginning();
                            temp.Play(true);
                        }
                        else
                        {
                            ActiveMainPanel("UI_Popup_Staff", false);
                            ActiveMainPanel("UI_OptionInfo", true);
                        }
                        break;
                    }
                case "Home":
                    {
                        GameObject UiTrans = m_objUI.transform.FindChild("UI_Popup_Translate").gameObject;
                        // The translate panel's label is refreshed on every press, whether it is
                        // opening or closing.
                        UiTrans.transform.FindChild("Root/Label").GetComponent<UILabel>().text = Table_String.Getins.GetString(108);
                        if (!UiTrans.activeSelf)
                        {
                            GameObject temp = ActiveMainPanel("UI_Popup_Translate", true);
                            temp = temp.transform.FindChild("BtnRoot").gameObject;
                        }
                        else
                        {
                            ActiveMainPanel("UI_Popup_Translate", false);
                            ActiveMainPanel("UI_OptionInfo", true);
                        }
                        break;
                    }

            }
        }
        else
        {
            // Requires the LobbyOption group in m_ListBtns, so this runs only after Start has
            // filled it.
            GameObject TempObj = null;
            for (int i = 0; i < m_ListBtns.Count; i++)
            {
                if (m_ListBtns[i].name == "LobbyOption")
                {
                    TempObj = m_ListBtns[i];
                    break;
                }
            }
            string key = SingletonMono<UserData>.Instance.gameData.Dic("ini").Str("bgm");
            TempObj.transform.FindChild("Bgm/off").gameObject.SetActive(!bool.Parse(key));

            key = SingletonMono<UserData>.Instance.gameData.Dic("ini").Str("sfx");
            TempObj.transform.FindChild("Sfx/off").gameObject.SetActive(!bool.Parse(key));

        }

    }

}
