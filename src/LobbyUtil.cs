using UnityEngine;

/// <summary>
/// 로비 공용 유틸
/// </summary>
public static class LobbyUtil
{
    /// <summary>
    /// 버튼 클릭 이벤트 설정 (기존 onClick 은 교체된다)
    /// </summary>
    /// <param name="_btn"> 버튼 오브젝트 </param>
    /// <param name="_event"> 클릭시 호출할 함수 </param>
    /// <param name="_param"> 함수의 첫번째 인자 (null 이면 함수의 기본값이 넘어간다) </param>
    public static void SetBtnEvent(GameObject _btn, EventDelegate _event, GameObject _param)
    {
        UIButton btn = _btn.GetComponent<UIButton>();
        if (btn == null)
            btn = _btn.AddComponent<UIButton>();

        if (_param != null)
            _event.parameters[0].obj = _param;

        EventDelegate.Set(btn.onClick, _event);
    }

    /// <summary>
    /// 16:9 가 아닌 화면에 UI 를 맞추기 위한 화면 비율 설정
    /// </summary>
    public static void SetScreenResolution(UIRoot _root, Camera _uiCamera)
    {
        LobbyMain.m_Resoul = new Vector3(Screen.width, Screen.height, 0);
        LobbyMain.m_ScrRes = new Vector3(1080f / Screen.width, 1920f / Screen.height, 1);
    }

    /// <summary>
    /// 상점 아이템 가격
    /// </summary>
    /// <param name="_shopId"> 상점 테이블 ID </param>
    /// <param name="_priceText"> 현금 아이템의 가격 표시 ("₩1,100") </param>
    /// <param name="_price"> 가격 (현금, 칩, 구슬 순) </param>
    public static void GetPrice(int _shopId, ref string _priceText, ref int _price)
    {
        TableData_Shop data = Table_Shop.Getins.pDic[_shopId];

        if (data.money > 0)
        {
            _priceText = string.Format("₩{0:N0}", data.money);
            _price = data.money;
        }
        else if (data.money_chip > 0)
        {
            _price = data.money_chip;
        }
        else
        {
            _price = data.money_bead;
        }
    }
}
