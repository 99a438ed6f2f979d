/*
 * Shows a smoothed frames-per-second figure in a text label, recomputed every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FPSDisplay : MonoBehaviour
{
    public Text displayTag;

    float deltaTime = 0f;
    float fps = 0;
	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
        deltaTime += Time.deltaTime;
        // Averages the running value with the new frame time: two 0.02 s frames stay at 0.02, so
        // the label shows 50.
        deltaTime *= 0.5f;
        fps = 1.0f / deltaTime;

        displayTag.text = fps.ToString("0");
    }

    IEnumerator UpdateDisplay()
    {
        while(true)
        {
            yield return new WaitForSeconds(0.1f);
            displayTag.text = fps.ToString("0");
        }
    }
}
