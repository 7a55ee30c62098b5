/*
 * Steps through the rows of the slidepurchasepopup table and, when a row's condition on the
 * player's items or the enemy count holds, slides in a popup offering that row's item for a price.
 * PurchasePopupLoop tests the next row every two seconds through PurchaseCondition, and the two
 * share tableIndex. A shown popup stays for ten seconds; clicking it opens a two-button dialog
 * filled from the same row. OK deducts the price from the needgamedata value, adds one to the
 * getgamedata value and, for RESPAWN items, spawns monsters, while Cancel only closes the dialog.
 * Create loads the data and starts the loop, and Start wires the popup click.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SlidePurchasePopupUIController : MonoBehaviour {

    public Transform slidePurchasePopup;
    public Transform getSprite;
    public Transform needSprite;
    public Transform needCountLabel;
    public Transform messageOneBtn;
    public Transform messageTwoBtn;

    public List<Transform> atlas = new List<Transform>();

    /// <summary>
    /// The row last tested and shown; it starts at 0 and is incremented before each test, so row 1
    /// is checked first.
    /// </summary>
    int tableIndex;
    int userPressTableIndex;

    JFxData userInfoData;
    JFxData pruchaseConditionData;
    GameTable pruchasePopupTable = new GameTable();

    public void Create()
    {
        userInfoData = UserData.Instance.gameData.Dic("UserInfo");
        pruchaseConditionData = UserData.Instance.gameData.Dic("InGame").Dic("SlidePurchasePopupCondition");
        UserData.Instance.LoadGameTable("slidepurchasepopup", pruchasePopupTable);

        // The popup is rewound to its hidden start position before the loop can show it.
        TweenPosition tween = slidePurchasePopup.GetComponent<TweenPosition>();
        tween.enabled = false;
        tween.ResetToBeginning();
        slidePurchasePopup.gameObject.SetActive(false);

        StartCoroutine(PurchasePopupLoop());
    }

    void Start()
    {
        UtilityMethod.Instance.AddOnClickEvent(OnPressPurchasePopup, slidePurchasePopup.GetComponent<UIButton>());
    }

    /// <summary>
    /// Each row index is compared against the UserInfo.Gameitem values; a row without a matching
    /// case never qualifies.
    /// </summary>
    private bool PurchaseCondition()
    {
        tableIndex += 1;
        tableIndex %= pruchasePopupTable.table.Count;
        switch (tableIndex)
        {
            case (int)UserInfo.Gameitem.mapae:
                // Offered while the player holds no more mapae than the saved threshold.
                if (int.Parse(userInfoData.Str("mapae")) <= int.Parse(pruchaseConditionData.Str("mapae_count")))
                    return true;
                break;

            case (int)UserInfo.Gameitem.sotang:
                // Offered only when the player has no sotang and the created monster count has
                // reached the threshold.
                if (0 >= int.Parse(userInfoData.Str("sotang")))
                {
                    int respawncount = transform.parent.GetComponent<MenuUIController>()
                        .enemyManager.GetComponent<EnemyManager>().creadtedMonsters.Count;
                    if (respawncount >= int.Parse(pruchaseConditionData.Str("sotang_enemycount")))
                        return true;
                }
                break;

            case (int)UserInfo.Gameitem.okhwanghoo:
                if (int.Parse(userInfoData.Str("okhwanghoo")) <= int.Parse(pruchaseConditionData.Str("okhwanghoo_count")))
                    return true;
                break;

            case (int)UserInfo.Gameitem.respawnenemy01:
                string[] respawn01count = pruchaseConditionData.List("respawnenemy01_count");
                int monstercount01 = transform.parent.GetComponent<MenuUIController>()
                    .enemyManager.GetComponent<EnemyManager>().creadtedMonsters.Count;
                // The list holds an upper bound then a lower bound, both exclusive: with 20 and 5
                // the offer shows for 6 to 19 monsters.
                if (int.Parse(respawn01count[0]) > monstercount01 && monstercount01 > int.Parse(respawn01count[1]))
                    return true;
                break;

            case (int)UserInfo.Gameitem.respawnenemy02:
                string[] respawn02count = pruchaseConditionData.List("respawnenemy02_count");
                int monstercount02 = transform.parent.GetComponent<MenuUIController>()
                    .enemyManager.GetComponent<EnemyManager>().creadtedMonsters.Count;
                if (int.Parse(respawn02count[0]) > monstercount02 && monstercount02 > int.Parse(respawn02count[1]))
                    return true;
                break;

            case (int)UserInfo.Gameitem.respawnenemy03:
                string[] respawn03count = pruchaseConditionData.List("respawnenemy03_count");
                int monstercount03 = transform.parent.GetComponent<MenuUIController>()
                    .enemyManager.GetComponent<EnemyManager>().creadtedMonsters.Count;
                if (int.Parse(respawn03count[0]) > monstercount03 && monstercount03 > int.Parse(respawn03count[1]))
                    return true;
                break;
        }

        return false;
    }

    /// <summary>
    /// Tests one row every 2 seconds; a shown popup stays 10 seconds and tableIndex is not advanced
    /// meanwhile, so a click reads the row being shown.
    /// </summary>
    IEnumerator PurchasePopupLoop()
    {
        while (true)
        {
            if (PurchaseCondition())
            {
                TweenPosition tween = slidePurchasePopup.GetComponent<TweenPosition>();
                tween.enabled = true;
                tween.ResetToBeginning();
                tween.PlayForward();

                for (int i = 0; i < atlas.Count; i++)
                {
                    if (atlas[i].name.Equals(pruchasePopupTable[tableIndex, "atlasname"]))
                    {
                        getSprite.GetComponent<UISprite>().atlas = atlas[i].GetComponent<UIAtlas>();
                        break;
                    }
                }
                getSprite.GetComponent<UISprite>().spriteName = pruchasePopupTable[tableIndex, "getspritename"];
                // Called after the sprite name changes so the widget takes the new sprite's size.
                getSprite.GetComponent<UISprite>().MakePixelPerfect();

                needSprite.GetComponent<UISprite>().spriteName = pruchasePopupTable[tableIndex, "needitemname"];
                needCountLabel.GetComponent<UILabel>().text =
                    UtilityMethod.Instance.Format("x{0}", pruchasePopupTable[tableIndex, "needcount"]);
                slidePurchasePopup.gameObject.SetActive(true);

                yield return new WaitForSeconds(10.0f);

                tween.enabled = false;
                tween.ResetToBeginning();
                slidePurchasePopup.gameObject.SetActive(false);
            }
            yield return new WaitForSeconds(2.0f);
        }
    }

    public void OnPressPurchasePopup()
    {
        // Keeps the row shown in the dialog; OK buys this row even after the loop has moved on.
        userPressTableIndex = tableIndex;
        // Fills the two-button dialog from the same row the popup shows.
        transform.parent.GetComponent<MenuUIController>().uiControl.EnableGameObject(messageTwoBtn.gameObject);
        for (int i = 0; i < atlas.Count; i++)
        {
            if (atlas[i].name.Equals(pruchasePopupTable[tableIndex, "atlasname"]))
            {
                messageTwoBtn.FindChild("getitem").GetComponent<UISprite>().atlas = atlas[i].GetComponent<UIAtlas>();
                break;
            }
        }
        messageTwoBtn.FindChild("getitem").GetComponent<UISprite>().spriteName = pruchasePopupTable[tableIndex, "getspritename"];
        messageTwoBtn.FindChild("getitem").GetComponent<UISprite>().MakePixelPerfect();

        messageTwoBtn.FindChild("needitem").GetComponent<UISprite>().spriteName = pruchasePopupTable[tableIndex, "needitemname"];
        messageTwoBtn.FindChild("needlabel").GetComponent<UILabel>().text =
            UtilityMethod.Instance.Format("x{0}", pruchasePopupTable[tableIndex, "needcount"]);

        UtilityMethod.Instance.AddOnClickEvent(PurchasePopupOkButton, messageTwoBtn.FindChild("OK").GetComponent<UIButton>());
        UtilityMethod.Instance.AddOnClickEvent(PurchasePopupCancelButton, messageTwoBtn.FindChild("Cancel").GetComponent<UIButton>());
    }

    /// <summary>
    /// Example: needcount 3 with 5 held leaves 2, then the getgamedata value, a section and key
    /// joined by a dot, gains one; a getgamedata without a dot adds nothing. When the player is
    /// short, the dialog is swapped for the string table message 11009.
    /// </summary>
    public void PurchasePopupOkButton()
    {
        string[] needgems = pruchasePopupTable[userPressTableIndex, "needgamedata"].Split('.');
        int count = int.Parse(UserData.Instance.gameData.Dic(needgems[0]).Str(needgems[1]));
        int needcount = int.Parse(pruchasePopupTable[userPressTableIndex, "needcount"]);
        if (count - needcount >= 0)
        {
            count -= needcount;
            UserData.Instance.gameData.Dic(needgems[0]).AddStr(needgems[1], count.ToString());

            string[] getinfos = pruchasePopupTable[userPressTableIndex, "getgamedata"].Split('.');
            if (getinfos.Length >= 2)
            {
                count = int.Parse(UserData.Instance.gameData.Dic(getinfos[0]).Str(getinfos[1]));
                count++;
                UserData.Instance.gameData.Dic(getinfos[0]).AddStr(getinfos[1], count.ToString());
            }            
            UserData.Instance.SaveGameData();
            transform.parent.GetComponent<MenuUIController>().RefreshUI();
            if (pruchasePopupTable[userPressTableIndex, "getspritename"].Contains("RESPAWN"))
            {
                // Spawns eight monsters per row index, e.g. row 4 gives 32.
                StartCoroutine(AddMonster(8 * userPressTableIndex));
            }
        }
        else
        {
            transform.parent.GetComponent<MenuUIController>().uiControl.DisableGameObject(messageTwoBtn.gameObject);
            messageOneBtn.FindChild("message").GetComponent<UILabel>().text = Table_String.Getins.GetString(11009);
            transform.parent.GetComponent<MenuUIController>().uiControl.EnableGameObject(messageOneBtn.gameObject);
        }
        // Either way the slide popup is hidden now, ahead of the loop's own 10 second timeout.
        slidePurchasePopup.gameObject.SetActive(false);
        transform.parent.GetComponent<MenuUIController>().uiControl.DisableGameObject(messageTwoBtn.gameObject);
    }

    /// <summary>
    /// Closes the dialog without charging anything.
    /// </summary>
    public void PurchasePopupCancelButton()
    {
        transform.parent.GetComponent<MenuUIController>().uiControl.DisableGameObject(messageTwoBtn.gameObject);
    }

    public void GameQuit()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// Spreads count spawns over about one second, e.g. 32 monsters give a period of 0.03125
    /// seconds. With count 0 the float division gives infinity, but the loop never runs.
    /// </summary>
    IEnumerator AddMonster(int count)
    {
        EnemyManager manager = transform.parent.GetComponent<MenuUIController>().enemyManager.GetComponent<EnemyManager>();
        float totalTime = 1.0f;
        float updateperiod = totalTime / count;        
        while (count > 0)
        {
            manager.AddMonster((int)EnemyManager.Monster.respawnenemy);
            yield return new WaitForSeconds(updateperiod);
            count--;
        }
    }
}
