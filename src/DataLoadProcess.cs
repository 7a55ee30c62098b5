/*
 * Registers the scene's persistent objects at start and, through NextScene, hands NextSceneName to
 * the shared SceneSwitchManager loader.
 */
using UnityEngine;

public class DataLoadProcess : MonoBehaviour
{
    public Transform destroyRegister;
    public Transform progreesBarUI;
    public Transform nextSprite;
    public string NextSceneName;
    protected AsyncOperation m_Request;
    public float dummyprogressflowtime = 0.0f;

	void Start()
    {
        destroyRegister.GetComponent<DontDestroyRegister>().CreateList();

		// Turning the object off and then on again runs its components' OnDisable and OnEnable
		// once more.
		nextSprite.gameObject.SetActive(false);
		nextSprite.gameObject.SetActive(true);
    }

    public void NextScene()
    {
		SceneSwitchManager.Instance.StartLoadScene(NextSceneName);
	}
}
