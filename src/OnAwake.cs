using UnityEngine;

public class OnAwake : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// Hides the object once its Awake and OnEnable have run.
		gameObject.SetActive(false);
	}
}
