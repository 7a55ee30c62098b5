/// <summary>
/// 번역 언어. 순서가 번역 팝업의 버튼 순서(UI_Popup_Translate/BtnRoot/{i})와 같아야 한다.
/// 이름은 저장 데이터(ini.language)와 string 테이블의 열 이름으로 쓰인다.
/// </summary>
public enum eString_Trancelate
{
    KOREA,
    CHINA,
    TAIWAN,
    JAPAN,
    ENGLISH,
}
