/*
 * On wake, shrinks this RectTransform's height by offset (default -100) when the screen is
 * narrower than 9:16, comparing both ratios rounded to two places.
 */
using UnityEngine;
using System;

public class CanvasContainerSetter : MonoBehaviour
{
    public int offset = -100;
    // Use this for initialization
    void Awake ()
    {
        Debug.Log("KK");
        Debug.Log(1.0f * Screen.width / Screen.height);
        Debug.Log(Screen.width + " " + Screen.height);
        if(Math.Round(1.0f * Screen.width / Screen.height,2) < Math.Round((9.0/16),2))
        {
            Debug.Log("KK >9/16!");
            (transform as RectTransform).sizeDelta = new Vector2(0, offset);
        }
    }
}
