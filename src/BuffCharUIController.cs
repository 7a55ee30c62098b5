/*
 * Tracks a row of buff buttons whose charge counts live in the "UserInfo" data under the keys in
 * buffnames. Create must run before RefreshUI or any click, because it is what fetches
 * userInfoData. A click spends one charge, saves, greys the button and attaches an effect to the
 * matching player slot. It also shows a pooled activation effect for 5 seconds, then after 20
 * seconds re-enables the button and detaches the effect. "okhwanghooButton" does this for every
 * buff button at once, and a button with no charges opens the option panel's ClickCharBuy with
 * RefreshUI as the callback.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;
using System.Xml.Serialization;

public class BuffCharUIController : MonoBehaviour {
    /// <summary>
    /// Order must match buttonLists: RefreshUI and the okhwanghoo loops index both collections with
    /// the same i, so buttonLists needs at least four entries.
    /// </summary>
    private string[] buffnames = new string[] { "chosun", "jungsun", "gosun", "okhwanghoo" };

    public Transform buffEffectPrefab;
    public Transform buffActiveEffectPrefab;

    private Transform buffActiveEffect;
    private Coroutine waiteffectroutine;

    /// <summary>
    /// Null until Create runs; every count read parses a string from it with int.Parse, which
    /// throws on empty or non-numeric text.
    /// </summary>
    private JFxData userInfoData;

    public List<Transform> buttonLists = new List<Transform>();

    public void Create() {
        userInfoData = SingletonMono<UserData>.Instance.gameData.Dic("UserInfo");
    }
    public void Start() {
        for (int i = 0; i < buttonLists.Count; i++) {
            // Every button shares one handler, which tells buttons apart only by their GameObject
            // name.
            SingletonMono<UtilityMethod>.Instance.AddOnClickEvent(OnPressActiveBuffChar, buttonLists[i].GetComponent<UIButton>());
        }
    }

    // 버튼에 밸류 갱신
    void RefreshBuffCharUI(int value, Transform targetbutton, int isenable = -1) {
        // 아이템 갯수가 0개일때 더하기 쓰인 이미지로 버튼을 교체한다.
        if (value > 0) {
            // A positive count hides emptySprite and writes the number; zero or less only shows
            // emptySprite and leaves countLabel's old text underneath.
            targetbutton.FindChild("emptySprite").gameObject.SetActive(false);
            targetbutton.FindChild("countLabel").GetComponent<UILabel>().text = value.ToString();
        }
        else {
            targetbutton.FindChild("emptySprite").gameObject.SetActive(true);
        }
        // 버튼을 비활성화시킬때와 활성화시킬때.
        if (isenable == 0) {
            // isenable 0 disables and greys, 1 enables and whitens, and the default -1 touches
            // neither, so RefreshUI never undoes a buff that is still running.
            targetbutton.GetComponent<BoxCollider>().enabled = false;
            targetbutton.FindChild("buffSprite").GetComponent<UISprite>().color = Color.gray;
        }
        else if (isenable == 1) {
            targetbutton.GetComponent<BoxCollider>().enabled = true;
            targetbutton.FindChild("buffSprite").GetComponent<UISprite>().color = Color.white;
        }
    }
    public void RefreshUI() {
        for (int i = 0; i < buffnames.Length; i++) {
            // A button is refreshed only if its name contains the key at the same index, e.g.
            // buttonLists[2] must carry "gosun" in its name.
            if (buttonLists[i].name.Contains(buffnames[i])) {
                RefreshBuffCharUI(int.Parse(userInfoData.Str(buffnames[i])), buttonLists[i]);
            }
        }
    }

    // 플레이어에 버프 상태 이펙트 적용.
    public void PlayerEffect(Transform targetobj, Transform effectprefab, bool isAttach) {
        // The player slot is the button's index in buttonLists, e.g. "jungsunButton" at index 1
        // calls AttachPlayerEffect(1, ...); okhwanghooButton never gets a slot of its own.
        var tempplayerManager = transform.parent.GetComponent<MenuUIController>().playerManager.GetComponent<PlayerManager>();
        for (int i = 0; i < buttonLists.Count; i++) {
            if (!targetobj.name.Equals("okhwanghooButton") && buttonLists[i].name.Equals(targetobj.name)) {
                if (isAttach) {
                    tempplayerManager.AttachPlayerEffect(i, effectprefab);
                }
                else {
                    tempplayerManager.DetachPlayerEffect(i, effectprefab);
                }
                break;
            }
        }
    }

    // 버프 스킬 버튼 클릭 이벤트.
    public void OnPressActiveBuffChar(GameObject obj) {
        Debug.Log("OnPressActiveBuffChar " + obj.name);
        // The data key is the object name minus "Button", e.g. "gosunButton" becomes "gosun".
        string targetname = obj.name.Replace("Button", string.Empty);
        int value = int.Parse(userInfoData.Str(targetname));

        if (value > 0) {
            value--;
            userInfoData.AddStr(targetname, value.ToString());
            SingletonMono<UserData>.Instance.SaveGameData();

            SoundMng.GetIns.PlaySFX(10);

            if (obj.name.Equals("okhwanghooButton")) {
                // Cancels this component's pending DeactiveBuff and ActiveBuff timers so an
                // earlier single-buff restore cannot re-enable buttons during the group buff.
                StopAllCoroutines();
            }

            #region 전체 플레이어에 이벤트 발동
            if (obj.name.Equals("okhwanghooButton")) {
                for (int i = 0; i < buffnames.Length; i++) {
                    // Counts are re-read per key, since only the okhwanghoo count was decremented.
                    RefreshBuffCharUI(int.Parse(userInfoData.Str(buffnames[i])), buttonLists[i], 0);
                    PlayerEffect(buttonLists[i], buffEffectPrefab, true);
                }
            }
            else {
                // 버튼 리프레시 및 플레이어풀에 이펙트 부착. 
                RefreshBuffCharUI(value, obj.transform, 0);
                PlayerEffect(obj.transform, buffEffectPrefab, true);
            }

            // Keeps at most one activation effect alive by returning the previous one to the pool
            // first.
            if (null != buffActiveEffect) SpawnManager.Despawn("3DEffectpool", buffActiveEffect);
            buffActiveEffect = SpawnManager.Spawn("3DEffectpool", buffActiveEffectPrefab.name);
            buffActiveEffect.localPosition = buffActiveEffectPrefab.localPosition;
            buffActiveEffect.localRotation = buffActiveEffectPrefab.localRotation;

            if (null != waiteffectroutine) StopCoroutine(waiteffectroutine);
            // Restarting the 5 second timer keeps it tied to the newest effect; the 20 second
            // ActiveBuff below is started separately and captures value from this click.
            waiteffectroutine = StartCoroutine(DeactiveBuff(5.0f));

            // 코루틴으로 일정시간후에 버튼 리프레시 및 플레이어풀에서 이펙트 해제.
            StartCoroutine(ActiveBuff(20.0f, obj, value));
            #endregion

        }
        else {
            // Zero charges: nothing is spent, and RefreshUI is handed over to run afterwards.
            transform.parent.GetComponent<MenuUIController>().optionPanel.GetComponent<UI_Option>().ClickCharBuy(RefreshUI);
        }
    }

    IEnumerator DeactiveBuff(float waitTime) {
        yield return new WaitForSeconds(waitTime);

        // Clearing the field stops the next click from despawning the same pooled effect a second
        // time.
        SpawnManager.Despawn("3DEffectpool", buffActiveEffect);
        buffActiveEffect = null;
    }

    // 버프 상태 해제.
    IEnumerator ActiveBuff(float waitTime, GameObject obj, int value) {
        // 버튼 리프레시 및 플레이어풀에서 이펙트 해제.
        yield return new WaitForSeconds(waitTime);

        // The group case re-reads every count, while the single case reuses the count captured at
        // click time.
        if (obj.name.Equals("okhwanghooButton")) {
            int i = 0;
            while (i < buffnames.Length) {
                RefreshBuffCharUI(int.Parse(userInfoData.Str(buffnames[i])), buttonLists[i], 1);
                PlayerEffect(buttonLists[i], buffEffectPrefab, false);
                i++;
            }
        }
        else {
            RefreshBuffCharUI(value, obj.transform, 1);
            PlayerEffect(obj.transform, buffEffectPrefab, false);
        }
    }
}
