/*
 * Places a powerup highlight on the board's powerup image at its origin, behind the image's other
 * children. A power bolt highlight, id 0, destroys itself after two seconds, while a fire streak
 * highlight, id 1, stays until Remove is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PowerupBoardBlinking : MonoBehaviour {

	private int iPowerupID; // 0:powerbolt, 1:firestreak

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void Create (int _powerupID){
		iPowerupID = _powerupID;
		Vector3 pos = new Vector3 (0,0,-20);
		transform.SetParent (GameBoard.GetInstance.imgPowerupBoard.transform);
		transform.SetAsFirstSibling();
		transform.localPosition = pos;
		transform.localScale = new Vector3 (1, 1, 1);

		if (_powerupID == 0) {
			StartCoroutine ("RemoveAction");
		}
	}

	IEnumerator RemoveAction()
	{
		yield return new WaitForSeconds (2f);
		Remove ();
	}

	public void Remove(){
		Destroy (gameObject);
	}
}
