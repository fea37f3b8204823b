/*
 * A single board cell. Create records its row, column and color, takes its sprite from the shared
 * color list and parents it to the board image. It then places the cell 10 units up and right of
 * its slot, and CreateAnimation eases it into place over 0.1 s. Dissapear punches the cell's scale
 * and drops it 800 units after a delay.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;

public class Block : MonoBehaviour 
{
	public int iRow = -1, iCol = -1, iColor = -1;

	private RectTransform rectTransform;
	private Image image;

	private enum BLOCKSTATUS
	{
		CREATE_ANIMATING = 0,
		NORMAL,
		REMOVE_ANIMATING
	};

    private BLOCKSTATUS blockStatus;

	public bool bRemoved;
    public bool bWillRemove;

	void Awake()
	{
		rectTransform = GetComponent<RectTransform> ();
		image = GetComponent<Image> ();
	}
		
    public IEnumerator Dissapear(float delay, float duration)
    {
        yield return new WaitForSeconds(delay);
        iTween.PunchScale(gameObject, Vector3.one * 0.5f, duration);
        iTween.MoveBy(gameObject, Vector3.down * 800f, duration * 4);
    }

	public void Create(int _row, int _col, int _color)
	{
		iRow = _row;
		iCol = _col;
		iColor = _color;
        bWillRemove = false;
		gameObject.GetComponent<Image>().sprite = GameManager.GetInstance.ColoredSprites[iColor];

		transform.SetParent (GameBoard.GetInstance.imgBlockBoard.transform);
		// Slots are 48.8 units apart, centred on index 4.5, so column 0 starts at x = -219.6 + 10
		// = -209.6 before the slide.
		transform.localPosition = new Vector2((iCol - 4.5f) * 48.8f + 10f, (iRow - 4.5f) * 48.8f + 10f);
		transform.localScale = Vector3.one;
        blockStatus = BLOCKSTATUS.CREATE_ANIMATING;
		StartCoroutine ("CreateAnimation");
	}

	IEnumerator CreateAnimation()
	{
		iTween.MoveTo (gameObject, iTween.Hash("position", new Vector3 ((iCol - 4.5f) * 48.8f, (iRow - 4.5f) * 48.8f, 0f), "islocal", true, "easetype", iTween.EaseType.easeInCubic, "time", 0.1f));
		yield return new WaitForSeconds (0.1f);
	}

	IEnumerator RemoveAnimation()
	{
		iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(0, 0, 1), "time", 1.5f));
		// The object is destroyed after 0.5 s, a third of the way into the 1.5 s shrink.
		yield return new WaitForSeconds (0.5f);
		Remove ();
	}

	public void Remove()
	{
		Destroy (gameObject);
	}
}
