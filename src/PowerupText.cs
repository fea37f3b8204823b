/*
 * Shows a powerup banner on GameManager's canvas for two seconds. The static CNT is 1 while a
 * banner is up and 0 after Remove, which also clears GameBoard's poweruptext, so the board can
 * tell whether a banner is still live.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using System;

public class PowerupText : MonoBehaviour {

	public static int CNT = 0;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void Create ()
	{
		CNT = 1;
		Vector3 pos = new Vector3 (0, -173, -20);
		// Screens narrower than 9:16 after rounding place the banner higher, at y -110.
		if(Math.Round( 1f * Screen.width / Screen.height, 2) < Math.Round(9f/16, 2)){
			Debug.Log("KK >9/16!");
			pos = new Vector3 (0, -110, -20);
		}
		transform.SetParent (GameManager.GetInstance.canvas.transform);
		transform.localPosition = pos;
		transform.localScale = new Vector3 (1, 1, 1);

		StartCoroutine ("RemoveAction");
	}

	IEnumerator RemoveAction()
	{
		yield return new WaitForSeconds (2f);
		Remove ();
	}

	public void Remove(){
		CNT = 0;
		Destroy (gameObject);
		GameBoard.GetInstance.poweruptext = null;
	}
}
