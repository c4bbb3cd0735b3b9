/*
 * Tints the first CountOn entries of sprites and images with enabledColor and the rest with
 * disabledColor. Both lists use the same index limit. Example: CountOn 2 with four sprites lights
 * sprites 0 and 1. Update repaints only when CountOn differs from the last value applied, and
 * OnValidate repaints while editing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ElementDisabler : MonoBehaviour
{
    public Color disabledColor = new Color32(84, 84, 84, 255);
    public Color enabledColor = Color.white;

    public List<SpriteRenderer> sprites;
    public List<Image> images;
    public int CountOn;
    /// <summary>
    /// The CountOn value applied last, so Update can skip repainting when nothing changed.
    /// </summary>
    private int updatedCount;

    private void OnValidate()
    {
        if (sprites == null)
        {
            return;
        }

        UpdateCount();
    }

    void Update()
    {
        if (updatedCount != CountOn)
        {
            UpdateCount();
        }
    }

    bool Test(int index)
    {
        return index < CountOn;
    }

    void UpdateCount()
    {
        for (int i = 0; i < sprites.Count; i++)
        {
            sprites[i].color = Test(i)? enabledColor : disabledColor;
        }

        for (int i = 0; i < images.Count; i++)
        {
            images[i].color = Test(i)? enabledColor : disabledColor;
        }

        updatedCount = CountOn;
    }
}
