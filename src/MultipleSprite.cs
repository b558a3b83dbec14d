/*
 * Shows one of several sprites, wrapping the index, e.g. 4 with 3 sprites picks sprite 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultipleSprite : MonoBehaviour {

    public Image image;
    public Sprite[] spriteArray;

    public void SetSprite(int i) {
        image.sprite = spriteArray[i % spriteArray.Length];
    }
}
