/*
 * On wake, sets the assigned CanvasScaler's match weight to matchWidthOrHeight when the screen
 * aspect is below 9:16; wider screens keep the scaler's own setting.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class CanvasScalerSetter : MonoBehaviour
{
    public CanvasScaler canvasScaler;
    public float matchWidthOrHeight = 0.5f;

    // Use this for initialization
    void Awake ()
    {
        Debug.Log("KK");
        Debug.Log(1.0f * Screen.width / Screen.height);
        Debug.Log(Screen.width);
        // Both sides are rounded to two places, so 9:16 counts as 0.56: a 1080x2340 screen gives
        // 0.46 and switches, while 1080x1920 gives 0.56 and does not.
        if(Math.Round(1.0f * Screen.width / Screen.height,2) < Math.Round((9.0/16),2))
        {
            canvasScaler.matchWidthOrHeight = matchWidthOrHeight;
        }
    }


	// Update is called once per frame
	void Update () {
	
	}
}
