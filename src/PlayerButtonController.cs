/*
 * Turns press and release events from three character buttons and an All button into touch calls
 * on player controls, charging coins on each release. Create wires the onPress handlers and
 * enables or disables the buttons from the saved coin count. OnPressPlayerButton only records a
 * state per slot in m_buttonState. Every frame Update checks coins, then UpdateButton advances
 * those states and forwards OnTouchBegan, OnTouchMove and OnTouchEnded to the matching controls,
 * and UpdateControls sends controls that left the play area back to their wait position.
 * playingPlayerCount and isGameOver, shared by these steps, decide when GameOver is raised.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerButtonController : MonoBehaviour {
    
    public PlayerManager playerManager;
    public Transform dragcollider;
    public BoxCollider returnCollider;
    public BoxCollider inBoundCollider;

    /// <summary>
    /// Values 0 to 2 are the character slots of m_buttonState and the player control indices; All
    /// is the fourth slot.
    /// </summary>
    public enum PlayerButtonIndex
    {
        Waiting = -1, Altoran = 0, Arahan = 1, Sildai = 2, All = 3
    }

    /// <summary>
    /// Per-slot press cycle: a press sets OnBegan, the next UpdateButton turns it into OnPress, a
    /// release sets OnEnd, and UpdateButton returns it to None after OnTouchEnded.
    /// </summary>
    public enum ButtonInputState
    {
        None, OnBegan, OnPress, OnEnd
    }

    private MenuUIController menuUIController;
    /// <summary>
    /// Raised on every press (set to 3 by the All button) and lowered whenever UpdateControls
    /// returns a control; DecreaseCoin charges this many coins for an All release.
    /// </summary>
    public int playingPlayerCount;
    public List<Transform> playerPressButtons = new List<Transform>();
    public Transform allPressButton;

    private ButtonInputState[] m_buttonState = new ButtonInputState[4];

    /// <summary>
    /// Set when coins reach zero and cleared by UpdateCoin once coins are positive again.
    /// </summary>
    private bool isGameOver;
    JFxData moneyMenu;

    public void Create(Transform menuuicontorller)
    {
        for (int i = 0; i < m_buttonState.Length; i++)
            m_buttonState[i] = ButtonInputState.None;

        moneyMenu = UserData.Instance.gameData.Dic("MoneyMenu");

        // Only buttons that have a player behind them get a handler; with two players the third
        // button never reports presses.
        for (int i = 0; i < 3; i++)
        {
            if (i < playerManager.Size())
            {
                playerPressButtons[i].gameObject.GetComponent<UIEventListener>().onPress = OnPressPlayerButton;
            }
        }
        allPressButton.gameObject.GetComponent<UIEventListener>().onPress = OnPressPlayerButton;
        menuUIController = menuuicontorller.GetComponent<MenuUIController>();

        int curcoin = int.Parse(moneyMenu.Str("coincount"));
        // With no coins the buttons start disabled and GameOver is raised at once.
        if (curcoin > 0)
        {
            SetActivePlayerButton(true);
        }            
        else
        {
            SetActivePlayerButton(false);
            menuUIController.GameOver();
        }        
        playerManager.HitDragPostion(dragcollider.localPosition);
    }

    /// <summary>
    /// Any name containing AllButton maps to 3; otherwise the CharButton prefix is removed and the
    /// rest parsed, so CharButton2 gives 2 and any other name makes int.Parse throw.
    /// </summary>
    private int GetPlayerIndex(string name)
    {
        int playerindex = -1;
        if (name.Equals("AllButton") || name.Contains("AllButton"))
        {
            playerindex = (int)PlayerButtonIndex.All;
        }
        else
        {
            string index = name.Replace("CharButton", string.Empty);
            playerindex = int.Parse(index);
        }
        return playerindex;
    }

    private void OnPressPlayerButton(GameObject go, bool state)
    {
        int index = GetPlayerIndex(go.name);
        // An All press or release is ignored while any character slot is active, so single buttons
        // and All never drive the controls at the same time.
        if (index == (int)PlayerButtonIndex.All && !IsAllButton())
            return;

        if (state)
        {
            m_buttonState[index] = ButtonInputState.OnBegan;

            if (index == (int)PlayerButtonIndex.All)
                playingPlayerCount = 3;
            else
                playingPlayerCount += 1;
        }
        else if (!state)
        {
            m_buttonState[index] = ButtonInputState.OnEnd;
            DecreaseCoin(index);
        }
    }

    /// <summary>
    /// True when the three character slots are idle; the All slot itself is not checked.
    /// </summary>
    private bool IsAllButton()
    {
        for (int i = 0; i < m_buttonState.Length - 1; i++)
        {
            if (m_buttonState[i] != ButtonInputState.None)
                return false;
        }
        return true;
    }

    private void InputAllPlayerButton()
    {
        if (m_buttonState[(int)PlayerButtonIndex.All] == ButtonInputState.OnBegan)
        {
            m_buttonState[(int)PlayerButtonIndex.All] = ButtonInputState.OnPress;

            // Among controls in the None state only the first gets its dummy shown and the others
            // have it hidden; controls in other states keep theirs, and all three receive
            // OnTouchBegan.
            bool isdirectionselect = false;
            for (int i = 0; i < m_buttonState.Length - 1; i++)
            {
                if (playerManager.GetControls(i).m_State == PlayerControl.PlayersState.None)
                {
                    if (isdirectionselect == false)
                    {
                        isdirectionselect = true;
                        playerManager.GetControls(i).DymmySetActive(true);
                    }
                    else
                    {
                        playerManager.GetControls(i).DymmySetActive(false);
                    }
                }
                playerManager.GetControls(i).OnTouchBegan();
            }
        }
        else if (m_buttonState[(int)PlayerButtonIndex.All] == ButtonInputState.OnPress)
        {
            for (int i = 0; i < m_buttonState.Length - 1; i++)
                playerManager.GetControls(i).OnTouchMove();
        }
        else if (m_buttonState[(int)PlayerButtonIndex.All] == ButtonInputState.OnEnd)
        {
            m_buttonState[(int)PlayerButtonIndex.All] = ButtonInputState.None;

            for (int i = 0; i < m_buttonState.Length - 1; i++)
            {
                playerManager.GetControls(i).OnTouchEnded();
            }
        }
    }

    private void UpdateButton()
    {
        // All handling runs whenever no character slot is active, and does nothing unless the All
        // slot holds a state.
        if (IsAllButton())
        {
            InputAllPlayerButton();
        }
        else
        {
            for (int i = 0; i < m_buttonState.Length - 1; i++)
            {
                // OnBegan lasts a single frame, so OnTouchBegan fires once and OnTouchMove then
                // runs every frame until the release.
                if (m_buttonState[i] == ButtonInputState.OnBegan)
                {
                    m_buttonState[i] = ButtonInputState.OnPress;
                    playerManager.GetControls(i).DymmySetActive(true);
                    playerManager.GetControls(i).OnTouchBegan();
                }
                else if (m_buttonState[i] == ButtonInputState.OnPress)
                {
                    playerManager.GetControls(i).OnTouchMove();
                }
                else if (m_buttonState[i] == ButtonInputState.OnEnd)
                {
                    m_buttonState[i] = ButtonInputState.None;
                    playerManager.GetControls(i).OnTouchEnded();
                }
            }
        }
    }

    /// <summary>
    /// Index -1 sets all character buttons and the All button, keeping buttons without a player
    /// disabled; an index below playerManager.Size() sets one character button, any larger index
    /// sets the All button, and indexes below -1 do nothing. The enable child is shown whenever a
    /// button is disabled.
    /// </summary>
    private void SetActivePlayerButton(bool isactive, int index = -1)
    {
        bool falseactive = !isactive;
        if (index == -1)
        {
            for (int i = 0; i < 3; i++)
            {
                if (i < playerManager.Size())
                {
                    playerPressButtons[i].gameObject.GetComponent<Collider>().enabled = isactive;
                    playerPressButtons[i].gameObject.GetComponent<UIButton>().enabled = isactive;
                    playerPressButtons[i].FindChild("enable").gameObject.SetActive(falseactive);
                }
                else
                {
                    playerPressButtons[i].gameObject.GetComponent<Collider>().enabled = false;
                    playerPressButtons[i].gameObject.GetComponent<UIButton>().enabled = false;
                    playerPressButtons[i].FindChild("enable").gameObject.SetActive(true);
                }
            }
            allPressButton.gameObject.GetComponent<Collider>().enabled = isactive;
            allPressButton.gameObject.GetComponent<UIButton>().enabled = isactive;
            allPressButton.FindChild("enable").gameObject.SetActive(falseactive);
        }
        else if (-1 < index && index < playerManager.Size())
        {
            playerPressButtons[index].gameObject.GetComponent<Collider>().enabled = isactive;
            playerPressButtons[index].gameObject.GetComponent<UIButton>().enabled = isactive;
            playerPressButtons[index].FindChild("enable").gameObject.SetActive(falseactive);
        }
        else if (index >= playerManager.Size())
        {
            allPressButton.gameObject.GetComponent<Collider>().enabled = isactive;
            allPressButton.gameObject.GetComponent<UIButton>().enabled = isactive;
            allPressButton.FindChild("enable").gameObject.SetActive(falseactive);
        }
    }

    /// <summary>
    /// Skipped while the mapae item is in use. Example: with 5 coins, an All release with
    /// playingPlayerCount 3 leaves 2 and a single release leaves 4; the result is clamped at 0 and
    /// saved at once.
    /// </summary>
    void DecreaseCoin(int activebutton)
    {
        if (menuUIController.useMapaeItem == false)
        {
            int decreasecount = int.Parse(moneyMenu.Str("coincount"));
            if (activebutton == (int)PlayerButtonIndex.All)
                decreasecount -= playingPlayerCount;
            else
                decreasecount -= 1;

            if (decreasecount <= 0)
                decreasecount = 0;

            moneyMenu.AddStr("coincount", decreasecount.ToString());
            UserData.Instance.SaveGameData();

            // At zero the buttons lock, but GameOver waits until UpdateControls has returned the
            // last playing control.
            if (decreasecount <= 0)
            {
                SetActivePlayerButton(false);
                isGameOver = true;
            }

            menuUIController.RefreshUIMoneyMenu();            
        }
    }

    void Update()
    {
        UpdateCoin();

        // With no players neither input nor controls are processed.
        if (playerManager.Size() > 0)
        {
            UpdateButton();
            UpdateControls();
        }            
    }

    void UpdateControls()
    {
        List<PlayerControl> controls = playerManager.GetControlsAll();
        for (int i = 0; i < controls.Count; i++)
        {
            controls[i].UpdateModelDirection();
            // A control is returned when its position lies inside returnCollider or outside
            // inBoundCollider, both tested against world-space bounds.
            if ((returnCollider.bounds.Contains(controls[i].transform.position) == true) ||
                (inBoundCollider.bounds.Contains(controls[i].transform.position) == false))
            {
                playerManager.SetParentCreateWaitPosition(controls[i].transform.parent, i);
                controls[i].SetSleep();
                controls[i].ResetWaitPosition();
                controls[i].DymmySetActive(false);
                controls[i].SetState(PlayerControl.PlayersState.WaitPosition);

                playingPlayerCount -= 1;
                // GameOver fires only when the count reaches exactly 0 after coins ran out.
                if (playingPlayerCount == 0 && isGameOver == true)
                {
                    menuUIController.GameOver();
                }
            }
        }
    }

    /// <summary>
    /// Saves game data on every call, which Update makes every frame, then unlocks all buttons and
    /// clears isGameOver once coins are positive again after running out.
    /// </summary>
    public void UpdateCoin()
    {
        int curcoin = 0;

        UserData.Instance.SaveGameData();

        if (moneyMenu != null)
        {
            curcoin = int.Parse(moneyMenu.Str("coincount"));
            if (curcoin > 0 && isGameOver == true)
            {
                SetActivePlayerButton(true, -1);
                isGameOver = false;
            }
        }
    }
}
