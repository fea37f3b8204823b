/*
 * Exposes Unity's Application.OpenURL as a component method that takes the address to open.
 */
using UnityEngine;

public class OpenURL : MonoBehaviour {

	public void Open(string url)
	{
		Application.OpenURL (url);
	}
}
