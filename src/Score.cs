/*
 * Animates a floating "+amount" label that flies toward a fixed point on the block board and fades
 * out, and only then adds its amount to the game score. Create parents the label to the board,
 * styles it and starts either Delay or Move. Delay holds power-up labels for one second and then
 * chains into Move. Move ends by crediting GameManager, restarting its ScoreCounter coroutine and
 * destroying the label.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Score : MonoBehaviour
{
	private Transform tr;
	private int iAmount;
	private bool bPowerUp = false;
	private Color originColor;
	public bool bDelay = false;

	public void Awake()
	{
		tr = this.transform;
	}
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void Create(Vector2 pos, int amount, bool bpowerup)
	{
		bPowerUp = bpowerup;
		iAmount = amount;
		// Relies on tr being set in Awake, which runs before Create can be called on an active
		// object.
		tr.SetParent(GameBoard.GetInstance.imgBlockBoard.transform);
		this.transform.localPosition = pos;
		GetComponent<Text>().text = "+" + amount.ToString();
		// Power-up labels show in white at normal size, and their original colour is saved so Move
		// can restore it; plain labels are drawn at 1.5 times size.
		if(bpowerup == true) {
			originColor = GetComponent<Text>().color;
			GetComponent<Text>().color = Color.white;
			tr.localScale = new Vector3(1, 1, 1);
		}
		else {
			tr.localScale = new Vector3(1.5f, 1.5f, 1);
		}
		if(bPowerUp) {
			StartCoroutine("Delay");
		}
		else {
			StartCoroutine("Move");
		}
	}

	IEnumerator Delay()
	{
		// bDelay is true only during the one-second hold before Move begins.
		bDelay = true;
		yield return new WaitForSeconds(1);
		bDelay = false;
		StartCoroutine("Move");
	}

	IEnumerator Move()
	{
		if(bPowerUp) {
			GetComponent<Text>().color = originColor;
		}
		Vector3 posTarget =  new Vector3(200f, 314f, 0);
		float time = 1f;
	
		iTween.MoveTo(gameObject, iTween.Hash("position", posTarget, "islocal", true, "easetype", iTween.EaseType.easeInSine, "time", time));
		iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(0.5f, 0.5f, 1), "time", time, "easeType", iTween.EaseType.easeInSine));
		yield return new WaitForSeconds(time);
		
		iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(80f, 314f, 0), "islocal", true, "easetype", iTween.EaseType.easeOutCirc, "time", 1f));
		Color color = GetComponent<Text>().color;
		// Ten steps of 0.1 alpha, 0.1 seconds apart, take about one second; a label that starts at
		// alpha 1 ends fully transparent.
		for(int i = 0; i < 10; i++) {
			color.a = color.a - 0.1f;
			GetComponent<Text>().color = color;
			yield return new WaitForSeconds(0.1f);
		}
		
		GameManager.GetInstance.iScore += iAmount;
		// A running count is stopped first so only one ScoreCounter coroutine runs at a time.
		if(GameManager.GetInstance.bScoreCounting == true) {
			GameManager.GetInstance.StopCoroutine("ScoreCounter");
		}
		GameManager.GetInstance.StartCoroutine("ScoreCounter");
		
		Remove ();
	}

	public void Remove()
	{
		Destroy(this.gameObject);
	}
}
