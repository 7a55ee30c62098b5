/*
 * Plain level table row; its three strings start empty, not null.
 */
using UnityEngine;

public class TableData_Level {
	public int Level;
	public int Exp;
	public int CoinMax;

	public int RewardCount;
	public string text = string.Empty;
	public string RewardSprite = string.Empty;
	public string SavePath = string.Empty;
}
