/*
 * Cycles the attached SpriteRenderer through the sprites array at six frames per second, wrapping
 * to the first sprite after the last.
 */
using UnityEngine;

[RequireComponent (typeof (SpriteRenderer))]
// Script for animating map props.
public class AnimatedProp : MonoBehaviour {

    public Sprite[] sprites;
    private SpriteRenderer spriteRenderer;

    
    void Awake() {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    int frameIndex;
    float currentTime;
    float frameRate = 6f;	// number of frames per second

    void Update() {

        currentTime += Time.deltaTime;
        if (currentTime > 1f / frameRate) {
            frameIndex++;
            if (frameIndex >= sprites.Length) {
                frameIndex = 0;
            }
            spriteRenderer.sprite = sprites[frameIndex];
            // Subtracting one interval (about 0.167 s) rather than zeroing keeps leftover time, so
            // timing does not drift; at most one frame advances per Update.
            currentTime -= 1f / frameRate;
        }
    }

}
