/*
 * On Start, sets the attached UILabel's text from Table_String at tableIndex.
 */
using UnityEngine;

public class LocalizationStringUI : MonoBehaviour {
    public int tableIndex;
    
	void Start () {
        GetComponent<UILabel>().text = Table_String.Getins.GetString(tableIndex);
	}
}
