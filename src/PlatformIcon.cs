/*
 * Sets this object's Image to the Android sprite when it wakes.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlatformIcon : MonoBehaviour {
    public Sprite iosSprite;
    public Sprite androidSpreite;

    
    void Awake()
    {
		Image selfImage = GetComponent<Image>();
        selfImage.sprite = androidSpreite;
    }
}
