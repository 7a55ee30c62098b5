using UnityEngine;

/// <summary>
/// One row of the stage table; jsonIndex is the UserInfo.selectmap value.
/// </summary>
public class TableData_Stage {
	public int ID;
	public string jsonIndex = string.Empty;
	public bool IsShield;
}
