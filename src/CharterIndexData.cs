/// <summary>
/// Plain record of a table ID, a count and a string that starts empty.
/// </summary>
public class CharterIndexData
{
	public int TableID;
	public int Count;
	public string JsonIndex = string.Empty;

}
