/*
 * Lazily created singleton that Load fills from the "shop" rows, keyed by ID, with a later
 * duplicate replacing an earlier one. GetItems and GetProductIds scan every row on each call and
 * return new lists.
 */
using System.Collections.Generic;

/// <summary>
/// 상점 테이블, 상품 ID 를 키로.
/// </summary>
public class Table_Shop
{
    private static Table_Shop instance = null;
    public static Table_Shop Getins
    {
        get
        {
            if (instance == null)
                instance = new Table_Shop();
            return instance;
        }
    }

    public Dictionary<int, TableData_Shop> pDic = new Dictionary<int, TableData_Shop>();

    public void Load()
    {
        pDic.Clear();

        foreach (TableData_Shop data in GameTable.LoadRows<TableData_Shop>("shop"))
            pDic[data.ID] = data;
    }

    public List<TableData_Shop> GetItems(eSHOP_ITEM_TYPE type)
    {
        List<TableData_Shop> list = new List<TableData_Shop>();
        foreach (TableData_Shop item in pDic.Values)
        {
            // Rows of other types are skipped; no match gives an empty list, never null.
            if (item.type == type)
                list.Add(item);
        }
        return list;
    }

    /// <summary>
    /// 현금 상품(money > 0)의 현재 플랫폼 스토어 상품코드. IABManager.OnInit 에 넘긴다.
    /// </summary>
    public List<string> GetProductIds()
    {
        List<string> list = new List<string>();
        foreach (TableData_Shop item in pDic.Values)
        {
            // Items with money zero or below are left out of the product list.
            if (item.money <= 0)
                continue;

            string id = string.Empty;
            // Any platform other than IOS or ONE_STORE falls back to the Play Store ID.
            if (LobbyMain.ePlatform == ePlatform.IOS)
                id = item.IOSStoreId;
            else if (LobbyMain.ePlatform == ePlatform.ONE_STORE)
                id = item.OneStore;
            else
                id = item.PlayStoreId;

            list.Add(id);
        }
        return list;
    }
}
