/// <summary>
/// 상점 아이템 종류 (shop 테이블의 type 열 이름)
/// </summary>
public enum eSHOP_ITEM_TYPE
{
    COIN,
    CHIP,
    BEAD,
    MAPAE,
    SOTANG,
    CHAR,
    EVENT,
    VIP,
    COUPON,
}
