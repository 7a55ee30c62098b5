// The in-game scene (03.ingame) and the prefabs its scripts load, built in code as the scene file would
// hold them: only the objects, components and Inspector values the scripts look up.
// Field (origin, x-y plane): the players wait at y = -400, 200 apart, and fly through the drag point (0, 100)
// until they leave the in-bound box at y = 600; the map's boxes lie across the three paths, and past the
// crossing each path has its own spawn point at y = 450 (the paths are 140 apart there).
// The UI sits under InGameUI at x = 5000 and the HUD (UI_Option) at y = 5000, far from the field's triggers.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the in-game scene and the prefabs its scripts load, registering each builder with Host
/// under a scene name or a resource path. Build lays out the field first (players, bounds, enemy
/// manager), then the HUD from Scenes.BuildOptionUI, then the menu with its child controllers, and
/// last the player buttons, event controller and in-game process. These pieces are linked through
/// Transform and component fields. Shared coordinates such as the wait row, drag point, bound boxes
/// and spawn height are chosen so the field's pieces line up. Small helpers build the repeated
/// popups, item buttons, press buttons, effect loads and close buttons.
/// </summary>
public static class InGameScene
{
    /// <summary>
    /// Resource folder that Fx prepends to an effect name before Resources.Load.
    /// </summary>
    const string FX = "GamePrefabs/Effects/";
    /// <summary>
    /// Height of every spawn point, both the map's own and those under the boxes; MapBox subtracts
    /// the box's y so both kinds end at 450.
    /// </summary>
    const float SPAWN_Y = 450;
    /// <summary>
    /// Each name becomes a "&lt;name&gt;Button" and an upper-cased icon sprite, for example "gosun"
    /// gives "gosunButton" with "ICON_GOSUN".
    /// </summary>
    static readonly string[] BUFFS = { "chosun", "jungsun", "gosun", "okhwanghoo" };

    public static void Register()
    {
        Host.RegisterScene("03.ingame", Build);
        Host.RegisterPrefab("GamePrefabs/Maps/map001", Map);
        // A foreach variable is fresh on each pass, so each lambda builds the monster for its own
        // name.
        foreach (string m in new[] { "normal", "respawnenemy", "eventmonster" })
            Host.RegisterPrefab("GamePrefabs/Models/Enemys/Normal/" + m, () => Monster(m));
        // The ghost sprite prefab is a bare root sprite with no parent.
        Host.RegisterPrefab("GamePrefabs/UI/ghostSprite", () => Kit.Sprite(null, "ghostSprite", "UI_GHOST").gameObject);
    }

    // ---- prefabs ----
    static GameObject Map()
    {
        // A null root makes map001 a new root object.
        MapSet set = Kit.Add<MapSet>(null, "map001");
        // Box01 and Box02 lie across all three paths; Box01 spawns on path 0, Box02 on path 2.
        set.createCollisions = new List<Transform> { MapBox(set.transform, "Box01", -150, 300, 140), MapBox(set.transform, "Box02", 300, 400, -140) };
        // One spawn point on each path, where the paths are 140 apart (a monster's trigger is 100 wide).
        set.CreatePositions = Kit.Path(set.transform, "CreatePositions").transform;
        // i = 0, 1, 2 gives x = 140, 0, -140, matching the three paths at y = 450.
        for (int i = 0; i < 3; i++) Kit.At(Kit.Path(set.CreatePositions, "SpawnPos" + i), 140 - 140 * i, SPAWN_Y);
        return set.gameObject;
    }

    /// <summary>
    /// Places a solid box across the paths at (0, y) and a SpawnPos child whose local y is SPAWN_Y
    /// - y. For example, Box01 at -150 gets a child at 600, which is 450 in map space.
    /// </summary>
    static Transform MapBox(Transform map, string name, float y, float width, float spawnX)
    {
        Transform box = Kit.At(Kit.Path(map, name), 0, y).transform;
        // Not a trigger, unlike the monster's collider; 60 tall along the paths and 100 deep.
        box.gameObject.AddComponent<BoxCollider>().size = new Vector3(width, 60, 100);
        Kit.At(Kit.Path(box, "SpawnPos"), spawnX, SPAWN_Y - y);
        return box;
    }

    /// <summary>
    /// Monster prefab: data, display and control components on one object, plus an empty shieldFx
    /// child for the display.
    /// </summary>
    static GameObject Monster(string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<MonsterData>();
        go.AddComponent<MonsterDisplay>().shieldFx = Kit.Path(go.transform, "shieldFx");
        go.AddComponent<MonsterControl>();
        BoxCollider coll = go.AddComponent<BoxCollider>();
        // A trigger, so the monster registers contact without blocking movement.
        coll.isTrigger = true;
        coll.size = new Vector3(100, 100, 100);
        return go;
    }

    // ---- the scene ----
    static void Build()
    {
        // Field: players, bounds, monsters, map.
        Transform field = Kit.Path(null, "Field").transform;
        PlayerManager players = Kit.Add<PlayerManager>(field, "PlayerManager");
        // Wait positions at x = -200, 0, 200, all at y = -400.
        for (int i = 0; i < 3; i++) players.waitPositions.Add(Kit.At(Kit.Path(players.transform, "WaitPos" + i), -200 + 200 * i, -400).transform);
        Transform drag = Kit.At(Kit.Path(players.transform, "DragPoint"), 0, 100).transform;
        BoxCollider inBound = Kit.Add<BoxCollider>(field, "InBound");
        // Centred on the origin, so it spans -600 to 600 on x and y; its top edge is the exit at y
        // = 600.
        inBound.size = new Vector3(1200, 1200, 1000);
        // The return area lies below the wait positions; a launched character ends by leaving the in-bound box.
        BoxCollider back = Kit.Add<BoxCollider>(field, "Return");
        back.center = new Vector3(0, -550, 0);
        // Spans y from -600 to -500, inside the bottom of the in-bound box and below the wait row
        // at -400.
        back.size = new Vector3(1200, 100, 1000);
        EnemyManager enemies = Kit.Add<EnemyManager>(field, "EnemyManager");
        enemies.createdMonstersRoot = Kit.Path(field, "Monsters").transform;
        enemies.ui3dManager = Kit.Path(field, "HPCanvas").transform;
        enemies.ghostSpritePanel = Kit.Path(field, "GhostPanel").transform;
        enemies.createTime = 2;

        // The HUD: UI_Option with its coin recharge; in HUD mode its rows start hidden, the HUD button opens them.
        GameObject hud = Scenes.BuildOptionUI(true);
        // The HUD button and the quit route below both target this component.
        UI_Option option = hud.GetComponent<UI_Option>();
        GameObject hudBtn = Kit.Button(hud.transform, "Button/HUD", "UI_BTN_OPTION");
        // The third argument is the button itself, where Closer passes the popup.
        LobbyUtil.SetBtnEvent(hudBtn, new EventDelegate(option, "ClickHUD"), hudBtn);

        // Menu and its child controllers (they reach the menu through transform.parent).
        Transform ui = Kit.At(Kit.Path(null, "InGameUI"), 5000, 0).transform;
        MenuUIController menu = Kit.Add<MenuUIController>(ui, "Menu");
        Transform m = menu.transform;
        // UIControl sits on the menu object and is kept in a local, because every Closer below
        // targets it.
        UIControl control = menu.uiControl = menu.gameObject.AddComponent<UIControl>();
        menu.optionPanel = hud.transform;
        menu.playerManager = players.transform;
        menu.enemyManager = enemies.transform;
        // Quitting from the HUD option runs the menu's GameQuit.
        option.m_QuitFunc = new EventDelegate(menu, "GameQuit");
        menu.gameoverSprite = Popup(m, "GameOver");
        menu.gameclearSprite = Popup(m, "GameClear");
        // The buttons exist inside the hidden popups and become reachable only when a popup is
        // shown.
        Kit.Button(menu.gameoverSprite, "button");
        Kit.Button(menu.gameclearSprite, "button");
        menu.levelUPSprite = Popup(m, "LevelUp");
        Kit.Button(menu.levelUPSprite, "Button");
        Kit.Sprite(menu.levelUPSprite, "RewardSprite");
        Kit.Label(menu.levelUPSprite, "RewardLabel");
        // Item turns "mapaeSprite" into the icon "ICON_MAPAE", with the button at x = -300 on the
        // y = -600 row.
        menu.mapaeSprite = Item(m, "mapaeSprite", -300);
        menu.sotangSprite = Item(m, "sotangSprite", -150);
        // Fx loads these at build time, so the effect prefabs must resolve under
        // GamePrefabs/Effects.
        menu.mapaeEffectPrefab = Fx("MapaeEffect");
        menu.mapaeActiveEffectPrefab = Fx("MapaeActiveEffect");
        menu.sotangEffectPrefab = Fx("SotangEffect");
        menu.sotangActiveEffectPrefab = Fx("SotangActiveEffect");

        MissionUIController mission = Kit.Add<MissionUIController>(m, "Mission");
        for (int i = 0; i < 2; i++)
        {
            // Two missions, each with a Target sprite and a Popup whose ClearBG starts hidden.
            mission.missionSprites.Add(Kit.Sprite(mission.transform, "Target" + i).transform);
            Transform p = Kit.Path(mission.transform, "Popup" + i).transform;
            Kit.Sprite(p, "MonsterSprite");
            Kit.Label(p, "ClearLabel");
            Kit.Label(p, "RewardLabel");
            Kit.Sprite(p, "ClearBG", "UI_CLEAR").gameObject.SetActive(false);
            mission.missionPopup.Add(p);
        }
        mission.missionClearPopup = Popup(mission.transform, "ClearPopup");
        foreach (string s in new[] { "MonsterSprite", "RewardSprite" }) Kit.Sprite(mission.missionClearPopup, s);
        Kit.Label(mission.missionClearPopup, "RewardLabel");
        Closer(Kit.Button(mission.missionClearPopup, "Close"), control, mission.missionClearPopup);

        QuestUIController quest = Kit.Add<QuestUIController>(m, "Quest");
        Transform icon = quest.questMenuIconRoot = Kit.Path(quest.transform, "Icon").transform;
        // Slides the icon from x = -700 to -450 at y = 500; it is disabled so it waits until a
        // script plays it.
        TweenPosition slideIn = icon.gameObject.AddComponent<TweenPosition>();
        slideIn.from = new Vector3(-700, 500, 0);
        slideIn.to = new Vector3(-450, 500, 0);
        slideIn.enabled = false;
        // Slot 0 holds the icon's character and slot 1 the popup's, so questcharSprite must
        // already have at least two entries.
        quest.questcharSprite[0] = Kit.Sprite(icon, "Char").transform;
        quest.rewardtimeLabel = Kit.Label(icon, "Time").transform;
        quest.questcountLabel = Kit.Label(icon, "Count").transform;
        quest.descriptionLabel = Kit.Label(icon, "Description").transform;
        Transform pop = quest.questMenuPopupRoot = Popup(quest.transform, "Popup");
        quest.questcharSprite[1] = Kit.Sprite(pop, "Char").transform;
        quest.rewardSprite = Kit.Sprite(pop, "RewardSprite").transform;
        quest.rewardCountLable = Kit.Label(pop, "RewardCount").transform;
        quest.completeButton = Kit.Button(pop, "Complete").transform;
        // The complete button also closes the popup through Closer.
        Kit.Label(quest.completeButton, "Label", "OK");
        Closer(quest.completeButton, control, pop);
        // Creates Atlas/ItemAtlas and Atlas/UIAtlas under the quest object, in that order.
        foreach (string a in new[] { "ItemAtlas", "UIAtlas" }) quest.atlas.Add(Kit.Add<UIAtlas>(quest.transform, "Atlas/" + a).transform);

        BuffCharUIController buff = Kit.Add<BuffCharUIController>(m, "Buff");
        for (int i = 0; i < BUFFS.Length; i++)
        {
            // Rows at x = 400 with y = 300, 150, 0 and -150 for the four names.
            Transform b = Kit.At(Kit.Button(buff.transform, BUFFS[i] + "Button"), 400, 300 - 150 * i).transform;
            Kit.Sprite(b, "buffSprite", "ICON_" + BUFFS[i].ToUpper());
            Kit.Sprite(b, "emptySprite", "ICON_PLUS");
            Kit.Label(b, "countLabel");
            buff.buttonLists.Add(b);
        }
        buff.buffEffectPrefab = Fx("BuffEffect");
        buff.buffActiveEffectPrefab = Fx("BuffActiveEffect");

        SlidePurchasePopupUIController slide = Kit.Add<SlidePurchasePopupUIController>(m, "SlidePurchase");
        // The offer is itself a button, sliding from x = 700 to 450 over 0.5 s once enabled.
        Transform offer = slide.slidePurchasePopup = Kit.Button(slide.transform, "Offer", "UI_SLIDE_BG").transform;
        TweenPosition slideOffer = offer.gameObject.AddComponent<TweenPosition>();
        slideOffer.from = new Vector3(700, 0, 0);
        slideOffer.to = new Vector3(450, 0, 0);
        slideOffer.duration = 0.5f;
        slideOffer.enabled = false;
        slide.getSprite = Kit.Sprite(offer, "Get").transform;
        slide.needSprite = Kit.Sprite(offer, "Need").transform;
        slide.needCountLabel = Kit.Label(offer, "NeedCount").transform;
        slide.messageOneBtn = Popup(slide.transform, "MessageOne");
        Kit.Label(slide.messageOneBtn, "message");
        // Only MessageOne's OK is wired to close here; MessageTwo gets its OK and Cancel buttons
        // without events.
        Closer(Kit.Button(slide.messageOneBtn, "OK"), control, slide.messageOneBtn);
        Transform two = slide.messageTwoBtn = Popup(slide.transform, "MessageTwo");
        foreach (string s in new[] { "getitem", "needitem" }) Kit.Sprite(two, s);
        Kit.Label(two, "needlabel");
        foreach (string s in new[] { "OK", "Cancel" }) Kit.Button(two, s);
        slide.atlas.Add(Kit.Add<UIAtlas>(slide.transform, "Atlas/ItemAtlas").transform);

        // These fields are set only after all four controllers exist.
        menu.missionUIController = mission.transform;
        menu.questUIController = quest.transform;
        menu.buffCharUIController = buff.transform;
        menu.slidePurchasePopupUIController = slide.transform;

        // Player buttons: a press aims, the release launches.
        PlayerButtonController buttons = Kit.Add<PlayerButtonController>(ui, "PlayerButtons");
        buttons.playerManager = players;
        buttons.dragcollider = drag;
        buttons.returnCollider = back;
        buttons.inBoundCollider = inBound;
        // Character buttons at x = -300, -100, 100 and the all-button at 300, all on the y = -800
        // row.
        for (int i = 0; i < 3; i++) buttons.playerPressButtons.Add(PressButton(buttons.transform, "CharButton" + i, -300 + 200 * i));
        buttons.allPressButton = PressButton(buttons.transform, "AllButton", 300);

        GameEventController events = Kit.Add<GameEventController>(null, "GameEventController");
        events.menuUIController = menu.transform;
        events.missionUIController = mission.transform;
        events.questUIController = quest.transform;
        events.enemyManager = enemies.transform;

        CreateInGameProcess process = Kit.Add<CreateInGameProcess>(null, "CreateInGameProcess");
        process.menuUIController = menu.transform;
        process.enemyManager = enemies.transform;
        process.playerManager = players.transform;
        process.playerButtonController = buttons.transform;
        // MapRoot is created as an empty object under Field.
        process.mapRoot = Kit.Path(field, "MapRoot").transform;
    }

    /// <summary>A popup sprite, hidden until a script shows it.</summary>
    static Transform Popup(Transform parent, string name)
    {
        GameObject go = Kit.Sprite(parent, name, "UI_POPUP_BG").gameObject;
        // Deactivated on creation; its children are built while it is already hidden.
        go.SetActive(false);
        return go.transform;
    }

    /// <summary>
    /// An item button at (x, -600) whose icon name comes from its object name with "Sprite"
    /// removed, with a Label child.
    /// </summary>
    static Transform Item(Transform parent, string name, float x)
    {
        GameObject go = Kit.At(Kit.Button(parent, name, "ICON_" + name.Replace("Sprite", "").ToUpper()), x, -600);
        Kit.Label(go.transform, "Label");
        return go.transform;
    }

    static Transform PressButton(Transform parent, string name, float x)
    {
        // A character button with a UIEventListener for press and release, and a lock sprite that
        // starts hidden.
        GameObject go = Kit.At(Kit.Button(parent, name, "UI_BTN_CHAR"), x, -800);
        go.AddComponent<UIEventListener>();
        Kit.Sprite(go.transform, "enable", "UI_BTN_LOCK").gameObject.SetActive(false);
        return go.transform;
    }

    /// <summary>An effect prefab: SpawnManager spawns it by name from GamePrefabs/Effects (blank art here).</summary>
    static Transform Fx(string name) { return (Resources.Load(FX + name) as GameObject).transform; }

    /// <summary>A close button wired in the Inspector: UIControl.DisableGameObject(popup).</summary>
    static void Closer(GameObject button, UIControl control, Transform popup) { LobbyUtil.SetBtnEvent(button, new EventDelegate(control, "DisableGameObject"), popup.gameObject); }
    /// <summary>
    /// Transform overload that forwards to the GameObject version.
    /// </summary>
    static void Closer(Transform button, UIControl control, Transform popup) { Closer(button.gameObject, control, popup); }
}
