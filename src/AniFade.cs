/*
 * A coroutine that fades every listed image from transparent to opaque over a given time, one step
 * per frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AniFade
{
    public List<Image> listImage = new List<Image>();

    public IEnumerator FadeIn(float timer)
    {
        float t = 0;
        while (t < 1)
        {
            // With timer 0.5, t reaches 1 after half a second of frames. Lerp clamps, so alpha
            // ends at 1.
            t += Time.deltaTime / timer;
            foreach (Image image in listImage)
            {
                Color c = image.color;
                c.a = Mathf.Lerp(0, 1, t);
                image.color = c;
            }
            yield return null;
        }
    }
}
