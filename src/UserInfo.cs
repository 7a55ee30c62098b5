public class UserInfo
{
    /// <summary>
    /// 인게임 아이템. 값은 slidepurchasepopup 테이블의 행 번호(0부터)와 같아야 한다.
    /// </summary>
    public enum Gameitem
    {
        mapae = 0,
        sotang = 1,
        okhwanghoo = 2,
        respawnenemy01 = 3,
        respawnenemy02 = 4,
        respawnenemy03 = 5,
    }
}
