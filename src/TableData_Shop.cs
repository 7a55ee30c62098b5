using UnityEngine;

/// <summary>
/// One row of the shop table. money > 0 marks a store (real money) item; money_chip and
/// money_bead are the in-game prices.
/// </summary>
public class TableData_Shop {
	public int ID;
	public string name = string.Empty;
	public eSHOP_ITEM_TYPE type;
	public string JsonIndex = string.Empty;

	public int nameID;
	public int decriptionID;
	public int BuffStringID;
	public string Iconres = string.Empty;
	public string IconPrefabRes = string.Empty;
	public bool sale;

	public int money;
	public int money_chip;
	public int money_bead;

	public int coin;
	public int chip;
	public int bead;
	public int mapae;
	public int sotang;
	public int character;
	public int vip;

	public string PlayStoreId = string.Empty;
	public string IOSStoreId = string.Empty;
	public string OneStore = string.Empty;
}
