/*
 * Runs a five-page swipeable tutorial: each page is a child object, and a row of dot toggles marks
 * the current page. A horizontal drag of more than 10 pixels moves forward (drag left) or back
 * (drag right). Page 3 is hidden and skipped when the trash-blocks game option is off. Awake picks
 * the two-minute timer sprite when TimeGameParam is 2 and the three-minute one otherwise.
 * OnClickPlay closes the tutorial.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public bool bTouched;
    
    public Vector3 posFirst;
    public Vector3 posLast;
    public GameObject[] child;
    public int currentIndex;
    public Toggle[] dotToggles;

    public Image timerTutorial;
    public Sprite twoMinsTimer;
    public Sprite threeMinsTimer;

    private void Awake()
    {
        currentIndex = 0;

        if(!Is3rdSlideAllowed())
        {
            dotToggles[3].gameObject.SetActive(false);
        }
        
        ShowScreen();
		timerTutorial.sprite = GameManager.TimeGameParam == 2 ? twoMinsTimer : threeMinsTimer;
    }

	public void OnPointerDown(PointerEventData eventData)
	{
		bTouched = true;
		posFirst = Input.mousePosition;
	}	

	public void	OnPointerUp (PointerEventData eventData)
	{
		// bTouched ignores a pointer-up that has no pointer-down on this object; drags of 10
		// pixels or less do nothing.
		if(bTouched) {
			posLast = Input.mousePosition;	
			if(posLast.x < posFirst.x - 10)
				NextScreen();
			else if(posLast.x > posFirst.x + 10)
				PrevScreen();
			
			bTouched = false;
		}
	}

    bool Is3rdSlideAllowed()
    {
        return (GameManager.TrashesGameParam != 0); // yes when 'trash blocks' is on
    }
    
    public void NextScreen()
    {
        GameManager.soundManager.PlaySfx(SoundManager.SFX_BUTTON);

		if (currentIndex < 4) {
			currentIndex++;
	        
	        // Example with trash off: from page 2 the index goes to 3 and then straight to 4;
	        // PrevScreen mirrors this, going from 4 to 2.
	        if(currentIndex == 3 && !Is3rdSlideAllowed())
	        {
	            currentIndex++;
	        }
	        
			ShowScreen();
		}
    }

    public void PrevScreen()
    {
        GameManager.soundManager.PlaySfx(SoundManager.SFX_BUTTON);

		if (currentIndex > 0) {
			currentIndex--;
	        
	        if(currentIndex == 3 && !Is3rdSlideAllowed())
	        {
	           currentIndex--; 
	        }
	        
			ShowScreen();
		}
    }

	public void OnClickPlay()
	{
        GameManager.soundManager.PlaySfx(SoundManager.SFX_BUTTON);
        GameManager.GetInstance.bTutorial = false;
        // The minute animation runs only on the first play; the flag is then cleared and saved so
        // later sessions skip it.
        if(Global.Create().bFirstPlaying == true)
			GameManager.GetInstance.StartCoroutine("MinuteAnimation");

        Global.Create().bFirstPlaying = false;
        Global.Create().SaveGameInfo();

        GameManager.GetInstance.canvas.transform.Find("Panel_Tutorial").transform.gameObject.SetActive(false);
        Destroy(gameObject);
    }

    public void ShowScreen()
    {
        dotToggles[currentIndex].isOn = true;
        
        // Assumes exactly five children, matching the 0 to 4 range kept by NextScreen and
        // PrevScreen.
        for(int a=0; a< 5; a++)
            child[a].SetActive(a == currentIndex);
    }
}
