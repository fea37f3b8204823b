/*
 * A draggable piece built from a fixed 5x5 grid of child cells. UpdateWithPieceData fetches a
 * shape from GameManager, shows only the listed cells, works out the piece's tray spot and slides
 * it up from below. Pressing grows the piece and lifts it above the pointer, and Update then makes
 * it follow. Releasing trashes it, stamps its cells onto GameBoard with a score, or eases it back.
 * All input is ignored while GameManager reports pause, tutorial or an inactive game.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System.Collections.Generic;

public class BlockPiece : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public int iBlocks = -1, iColor = -1;
    public int iIndex = -1;
    public int iOrder = -1;
    public List<Vector2> blockData = new List<Vector2>();

	/// <summary>
	/// Indexed [x, y] like the shape data. Awake fills all 25 from children named "block" plus both
	/// digits, so a missing child makes Find return null and Awake throw.
	/// </summary>
	private GameObject[,] blocks;
	public bool bTouched;
    public bool bEnable;

    public Vector3 originalPos;
    public Vector3 newPivot;
    public Vector3 deltaPivot;
    public Vector3 newPos;

    Vector3 offset;
    // The running grow or return lerp, stopped on release and before the next one starts.
    Coroutine lerp;

    /// <summary>
    /// Punches twice, moving the piece to the top of its siblings' draw order in between. It then
    /// drops 800 units over four times the duration.
    /// </summary>
    public IEnumerator Dissapear(float delay, float duration)
    {
        yield return new WaitForSeconds(delay);
        iTween.PunchScale(gameObject, Vector3.one * 0.5f, duration);
        yield return new WaitForSeconds(duration);
        gameObject.transform.SetAsLastSibling();
        iTween.PunchScale(gameObject, Vector3.one * 0.5f, duration);
        iTween.MoveBy(gameObject, Vector3.down * 800f, duration * 4);
    }

	void Awake()
	{
        blocks = new GameObject [5, 5];
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                string str = "block" + i.ToString() + j.ToString();

                blocks[i, j] = gameObject.transform.Find(str).gameObject;
            }
        }
	}

	void Start () 
	{
	}

	/// <summary>
	/// Scale used in the tray; while held, the piece grows to scale 1.
	/// </summary>
	const float kScaleCoef = 0.5625f;
	
	void Update () 
	{
        if (GameManager.GetInstance.bGamePaused || GameManager.GetInstance.bTutorial || GameManager.GetInstance.bGameActive == false)
        {
            return;
        }

        if (bTouched) {
			// offset is fixed at press time, so the piece keeps its spacing from the pointer.
			transform.position = GetNewTouchedPosition () + offset;
        }
    }

	Vector3 GetNewTouchedPosition()
	{
		Vector3 newTouchedPos = GameManager.GetInstance.MainCamera.ScreenToWorldPoint (Input.mousePosition);
        Vector2 newTouchedPosInViewport = Camera.main.WorldToViewportPoint(newTouchedPos);
        // The pointer's world point, raised by 700 times its viewport height (halfway up the
        // screen adds 350). It is pushed sideways by a fifth of the piece's drift from newPos, and
        // z is taken from the piece.
        return newTouchedPos + new Vector3((transform.position - newPos).x * 0.2f, Mathf.Abs(700f * newTouchedPosInViewport.y), transform.position.z);
    }

	public void UpdateWithPieceData(int _iPiece, int _iIndex, int _iOrder, int _iColor)
	{
        Debug.Log(_iPiece + " " + _iIndex);

        blockData = GameManager.GetInstance.GetBlockPiceData(_iPiece, _iIndex);
        
		int iDataSize = blockData.Count;

		iBlocks = iDataSize;
		iColor = _iColor;
        iIndex = _iIndex;
        iOrder = _iOrder;
        bEnable = true;

        // search limits
		int left = 100, top = 100, right = -100, bottom = -100;
		for (int j = 0; j < iDataSize; j++)
		{
			if (left > blockData[j].x) left = (int)blockData[j].x;
			if (top > blockData[j].y) top = (int)blockData[j].y;
			if (right < blockData[j].x) right = (int)blockData[j].x;
			if (bottom < blockData[j].y) bottom = (int)blockData[j].y;
		}
		newPivot = new Vector3((bottom+ top) / 2f + 0.5f, (right + left) / 2f + 0.5f, 1f);

        // Offset of the shape's centre from the grid centre, in fifths of the grid. Cells (0,0),
        // (0,1) and (1,0) give bounds 0..1 on both axes, so deltaPivot = (0.2 - 0.5, 0.2 - 0.5) =
        // (-0.3, -0.3), and newPos sits 45 units right and up of originalPos.
        deltaPivot = new Vector3 (((bottom + top) / 2f + 0.5f) / 5f - 0.5f, ((right + left) / 2f + 0.5f) / 5f - 0.5f, 1.0f);

		transform.localScale = new Vector3 (kScaleCoef, kScaleCoef, 1f);
        newPos = new Vector3(originalPos.x - deltaPivot.x * 150, originalPos.y - deltaPivot.y * 150, -20);
        
        int iCnt = 0;
		for (int i = 0; i < 5; i++)
		{
			for (int j = 0; j < 5; j++)
			{
				bool bAdd = false;
				// iCnt is never raised, so every grid cell is matched against the shape.
				if (iCnt < iBlocks)
				{
					for (int k = 0; k < iDataSize; k++)
					{
                        if (blockData[k].x == i && blockData[k].y == j)
                        {
                            bAdd = true;
                            blocks[i, j].SetActive(true);
                            blocks[i, j].gameObject.GetComponent<Image>().sprite = GameManager.GetInstance.ColoredSprites[iColor];
                            break;
                        }
					}
				}
                if (!bAdd)
                {
                    blocks[i, j].SetActive(false);
                }
            }
		}
		
        StartCoroutine ("Move");
	}

	IEnumerator Move()
	{
        // Starts from y = -900 and eases to newPos over 0.375 s.
        Invisible();

        bEnable = true;
        iTween.MoveTo(gameObject, iTween.Hash("position", newPos, "islocal", true, "easetype", iTween.EaseType.easeInOutBack, "time", .25f * 1.5f));
        yield return new WaitForSeconds(0.25f);
        bEnable = true;
	}

	public void Invisible()
	{
		bEnable = false;
		transform.localPosition = new Vector2(newPos.x, -900f);
		transform.localScale = new Vector3(kScaleCoef, kScaleCoef, 1f);
        Vector3 euler = transform.eulerAngles;
        euler.z = 0f;
        transform.eulerAngles = euler;
	}

    public void OnPointerDown(PointerEventData eventData)
    {
        if (GameManager.GetInstance.bGamePaused || GameManager.GetInstance.bTutorial || GameManager.GetInstance.bGameActive == false)
        {
            return;
        }

        {
            Vector3 startScale = transform.localScale;
            Vector3 startPosition = transform.position;

            float y = 0.0f;

            // Takes the world y of the last active child in sibling order.
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                Transform child = transform.GetChild(i);
                if (child.gameObject.activeInHierarchy)
                {
                    Debug.Log( child);
                    y = child.position.y;
                    break;
                }
            }

            // The distance from the origin to that child is scaled to full size, less 138. For a
            // child 50 units below the origin: 50 / 0.5625 - 138 ≈ -49.1.
            Vector3 destination = new Vector3 (startPosition.x, ((transform.position.y - y) / kScaleCoef) - 138, startPosition.z);

            // Measured before the lift, so after the lerp Update holds the piece at destination
            // relative to the pointer.
            offset = destination - GetNewTouchedPosition ();
            if (lerp != null) StopCoroutine(lerp);
            lerp = StartCoroutine(LerpProcessing((time) =>
            {
                transform.localScale = Vector3.Lerp(startScale, Vector3.one, time);
                transform.position = Vector3.Lerp(startPosition, destination, time);
                // True only on the final step, so Update does not fight the grow animation.
                bTouched = (time == 1.0f);
            }, 0.1f));
        }
    }

    /// <summary>
    /// Feeds action a 0..1 value that starts at 0 and rises by deltaTime / duration per frame. The
    /// loop stops only after the raw value passes 1, so action always receives exactly 1 once; at
    /// 60 fps a duration of 0.1 takes about 7 steps.
    /// </summary>
    IEnumerator LerpProcessing(UnityAction<float> action, float duration)
    {
        float timeSinceStarted = 0f;
        float percentageComplete;
        float rate = 1f/duration;

        while (true)
        {
            percentageComplete = Mathf.Clamp(timeSinceStarted, 0, 1);
           
            action(percentageComplete);
            
            if (timeSinceStarted > 1.0f)
                break;

            timeSinceStarted += Time.deltaTime * rate;
            yield return null;
        }
    }

    IEnumerator PutInTrash()
    {
        float duration =  0.4f;

        // The clone plays the shrink-and-spin, while the real piece is hidden at once and removed
        // from the count.
        GameObject clone = Instantiate(gameObject, transform.position, Quaternion.identity, transform.parent);

        Invisible();

        GameManager.GetInstance.iBlockPiece--;
        // Deals new pieces when the count reaches 0, then has the board check whether other pieces
        // still fit.
        CheckStatus(true);

		GameManager.GetInstance.TrashCanAction();

		yield return LerpProcessing((time) => 
            {
                clone.transform.localScale = Vector3.Lerp (Vector3.one, Vector3.zero, time);
                clone.transform.localRotation = Quaternion.Euler(Vector3.Lerp (Vector3.zero, new Vector3(0, 0, 50f), time));
            }, duration);

        clone.SetActive (false);
        Destroy(clone);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (GameManager.GetInstance.bGamePaused || GameManager.GetInstance.bTutorial || GameManager.GetInstance.bGameActive == false)
        {
            return;
        }


        bTouched = false;
        // Stops a grow lerp still running so it cannot move the piece or set bTouched after
        // release.
        if (lerp != null) StopCoroutine(lerp);
        bool bCheck = true;

        // The bottom-left world region is the trash zone; with no trash uses left, the piece goes
        // back.
        if (transform.position.x < -150 && transform.position.y < -300)
        {
            if (GameManager.GetInstance.iTrashCan == 0)
            {
                bCheck = false;
            }
            else
            {
                StartCoroutine("PutInTrash");
            }
        }
        else
        {
            // Maps the piece origin to a board cell on a 49-unit grid. The -2 is because the
            // origin sits on cell 2 of the piece grid, so localPosition.y = 0 gives 245 / 49 = 5,
            // which is row 3. The cast truncates toward zero.
            int row = (int)((transform.localPosition.y + 245f) / 49f) - 2;
            int col = (int)((transform.localPosition.x + 245f) / 49f) - 2;

            // Every cell must pass GameBoard.Check before any block is placed, so a partial fit
            // places nothing.
            for (int i = 0; i < blockData.Count; i++)
            {
                int _row = (int) blockData[i].x + row;
                int _col = (int) blockData[i].y + col;
                if (GameBoard.GetInstance.Check(_row, _col) == false)
                {
                    bCheck = false;
                    break;
                }
            }

            if (bCheck)
            {
                float posX = 0f, posY = 0f;
                GameManager.soundManager.PlaySfx(SoundManager.SFX_BLOCK);
                for (int i = 0; i < blockData.Count; i++)
                {
                    int _row = (int)blockData[i].x + row;
                    int _col = (int)blockData[i].y + col;

                    Block block = GameBoard.GetInstance.addNewBlock(_row, _col, iColor);
                    iTween.PunchScale(block.gameObject, Vector3.one * 0.5f, 0.5f);
                    posX += block.transform.localPosition.x;
                    posY += block.transform.localPosition.y;
                }
                // The average position of the new blocks, where the score of 10 per cell is shown
                // (40 for four cells).
                posX /= blockData.Count;
                posY /= blockData.Count;

                int addScore = blockData.Count * 10;
                GameBoard.GetInstance.AddScore(new Vector2(posX, posY), addScore, false);

                GameManager.GetInstance.iBlockPiece--;
                GameBoard.GetInstance.StartCoroutine("RemoveBlocks");

                Invisible();
            }
        }

        if (bCheck == false)
        {
            Vector3 startScale = transform.localScale;
            Vector3 startPosition = transform.localPosition;
            lerp = StartCoroutine(LerpProcessing((time) =>
            {
                transform.localScale = Vector3.Lerp(startScale, Vector3.one * kScaleCoef, time);
                transform.localPosition = Vector3.Lerp(startPosition, newPos, time);
                bTouched = false;
            }, 0.1f));
        }
    }

    public static void CheckStatus(bool bCheck)
    {
        if (GameManager.GetInstance.iBlockPiece == 0)
        {
            GameManager.GetInstance.UpdateBlockPiece();
        }

        if (bCheck)
        {
            GameBoard.GetInstance.CheckCanPutOtherBlock();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
    }    
}
