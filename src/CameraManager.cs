/*
 * Holds a camera component whose Start and Update do nothing, plus a private parameterless
 * delegate type.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour {
    delegate void OnChangeCamera();
    
	void Start () {}
	
	void Update () {}
}
