/*
 * Plain account state held in public fields with no behaviour; other code reads and writes them
 * directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CAcount  {
	public int coincount;//코인수량 
	public int coinmax;//코인 맥스수량
	public int chipcount;
	public int beadcount;
	public int level;
	public int currentexp;
	public int mapae;
	public int sotang;

	/// <summary>
	/// Starts null, like both lists below, so it must be assigned before entries are added.
	/// </summary>
	public Dictionary<int, CharterIndexData> pDicChar;

	public bool isvip;

	public bool isFirstBuy;
	public int selectmap;
	
	public int weapon;
	public int armor;

	public List<int> mapkeycount;
	public List<int> BuyItem;


	public DateTime pGiftTime;
}//class end 
