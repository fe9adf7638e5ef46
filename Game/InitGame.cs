/*
 * Picks a quality level once, at Awake, by comparing the screen with the 2048×1365 design size.
 * Screens with an aspect ratio below 1.5 are compared by width, wider screens by height. A ratio
 * above 0.6 gives level 0, above 0.3 gives level 1, and anything smaller gives level 2.
 */
using UnityEngine;
using System.Collections;

public class InitGame : MonoBehaviour
{
    private int designerWidth = 2048;
    private int designerHeight = 1365;

    void Awake()
    {
        SetResolutionTextures();
    }

    void SetResolutionTextures()
    {
        float aspect = (float)Screen.width / Screen.height;

        // Example: 1024×768 has an aspect of 1.33, so the width ratio is 0.5 and the quality level
        // is 1. 1920×1080 has an aspect of 1.78, so the height ratio is about 0.79 and the quality
        // level is 0.
        if (aspect < 1.5f)
        {
            float ratio = (float)Screen.width / designerWidth;

            if (ratio > .6f)
                QualitySettings.SetQualityLevel(0);
            else if (ratio > .3f)
                QualitySettings.SetQualityLevel(1);
            else
                QualitySettings.SetQualityLevel(2);
        }
        else
        {
            float ratio = (float)Screen.height / designerHeight;

            if (ratio > .6f)
                QualitySettings.SetQualityLevel(0);
            else if (ratio > .3f)
                QualitySettings.SetQualityLevel(1);
            else
                QualitySettings.SetQualityLevel(2);
        }
    }

    private IEnumerator SetOrientation()
    {
        if (Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown)
        {
            // iPhones don't rotate until there's a device rotation event
            Screen.orientation = ScreenOrientation.LandscapeLeft;
            yield return new WaitForSeconds(1f);
            Screen.orientation = ScreenOrientation.AutoRotation;
        }
        yield break;
    }

    private void DetectFidelityLevel()
    {
    }
}
