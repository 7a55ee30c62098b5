/*
 * Sets the attached UISprite to the logo for the current language at start; any language without
 * its own case gets the English logo.
 */
using UnityEngine;

public class TitleNameTrans : MonoBehaviour
{
    void Start()
    {
        UISprite pSprite = GetComponent<UISprite>();
        
        switch(LobbyMain.eTrancelate)
        {
            case eString_Trancelate.CHINA:
                pSprite.spriteName = "UI_LOGO_CH";
                break;
            case eString_Trancelate.TAIWAN:
                pSprite.spriteName = "UI_LOGO_TW";
                break;
            case eString_Trancelate.KOREA:
                pSprite.spriteName = "UI_LOGO_KR";
                break;
            case eString_Trancelate.JAPAN:
                pSprite.spriteName = "UI_LOGO_JP";
                break;
            default:
                pSprite.spriteName = "UI_LOGO_EN";
                break;
        }


    }

    
}
