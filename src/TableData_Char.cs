using UnityEngine;

/// <summary>
/// One row of the character table; SubItemIndex is a shop item ID.
/// </summary>
public class TableData_Char {
	public int ID;
	public string Name = string.Empty;
	public string PlayerType = string.Empty;
	public string JsonIndex = string.Empty;
	public int SubItemIndex;

	public int StringNameID;
	public int StringDecriptionID;
	public string IconBookRes = string.Empty;
}
