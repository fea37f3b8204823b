/*
 * Gives other scripts one shared PlayerInput through a lazily found static instance. At wake-up it
 * checks that the block view camera is assigned. It also logs the selected object's name when the
 * pointer goes down or up on this UI element.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PlayerInput : MonoBehaviour ,IPointerDownHandler, IPointerUpHandler {

    public static PlayerInput instance = null;

    public Camera BlockViewCam;

    public bool  IsInputDisabled;

    public static PlayerInput GetInstance
    {
        get
        {
            // Searches the scene only while nothing is cached; if no PlayerInput exists, the
            // getter returns null and searches again on later calls.
            if ( instance == null )
            {
                instance = FindObjectOfType(typeof(PlayerInput)) as PlayerInput;
                if ( instance == null ) {
                    return null;
                }
            }
            return instance;
        }
    }

	private void Awake ()
	{
        // The getter can return another PlayerInput found earlier in the scene rather than this
        // one.
        instance = GetInstance;

        if ( BlockViewCam == null )
        { Debug.LogError("'BlockViewCam' object in 'PlayerInput' component isn't set!"); }
	}

	void Update ()
	{
       
    }

    /// <summary>
    /// These handlers only log the selected object's name, or "none" when nothing is selected.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        Debug.Log("Pointer Down "+(eventData.selectedObject != null ? eventData.selectedObject.name : "none"));
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        Debug.Log("Pointer Down " + (eventData.selectedObject != null ? eventData.selectedObject.name : "none"));
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log("Pointer Down " + (eventData.selectedObject != null ? eventData.selectedObject.name : "none"));
    }
}
