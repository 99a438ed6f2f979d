/*
 * Moves a 2D orthographic camera upward through a scrolling level and keeps its size matched to
 * the screen aspect. Each frame the size is recomputed from the aspect. While playing, a target
 * point climbs at a constant rate and is pulled toward the ball when the ball has risen above it
 * after being grounded. The camera eases toward that target plus `cameraOffset`, and crossing the
 * next chunk height loads another level chunk. Static methods reach the singleton to start, stop,
 * reset or raise the target, and a coroutine briefly rescales the view for a hit effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Jallara.Utilities;

public class CameraManager : SingletonBehaviour<CameraManager>
{
    public AnimationCurve cameraSizeCurve;
    
	/// <summary>
	/// Tracks a point `cameraOffset` below where the camera should rest; every use adds
	/// `cameraOffset` back in y to get the camera's goal.
	/// </summary>
	private Vector3 targetPosition;
    private Vector3 startTargetPosition;
    
    private static Camera mainCamera;
    public static Camera MainCamera
    {
        get
        {
            // Fetched on first use if still unset, so static callers can run before `Awake` has
            // assigned it.
            if(mainCamera == null)
            {
                mainCamera = CameraManager.Instance.GetComponent<Camera>();
            }
            
            return mainCamera;
        }
    }
    
    public float horizontalResolution = 1080;
    public float orthoScale = 349;
    
    public float cameraConstSpeed = 0.25f;
    public float cameraLerpSpeed = 0.8f;
    public float cameraTargetSpeed = 0.125f;
    public float cameraTargetOffset = 4.27f;
    public float cameraOffset = 2.0f;
    
    private bool playing;
    public int lastChunkIndex;
    
    /// <summary>
    /// Duration in seconds of the hit zoom, because `iHitEffect` advances its timer by
    /// `Time.deltaTime`.
    /// </summary>
    private float cameraHitLength = 0.35f;
    public float minAspect = 0.4614f;
    public float maxAspect = 0.75f;
    public float minColliderOffset = 9.0f;
    public float maxColliderOffset = 12.0f;
    
    public BoxCollider2D bottomCollider;
    
    private float cameraSize;

    private void Awake()
    {
        mainCamera = CameraManager.Instance.GetComponent<Camera>();
        
        // The starting target sits `cameraOffset` below the placed camera and is kept so `Reset`
        // can return to it.
        targetPosition = new Vector3(transform.position.x, transform.position.y - cameraOffset, transform.position.z);
        startTargetPosition = targetPosition;
        
        playing = false;
    }
    
    public static void Play()
    {
        CameraManager.Instance.playing = true;
    }
    
    public static void Stop()
    {
        CameraManager.Instance.playing = false;
    }
    
    public static void Reset()
    {
        CameraManager.Instance.lastChunkIndex = 0;
        CameraManager.Instance.playing = false;
        // Snaps the camera straight to its resting height above the start target instead of easing
        // there.
        CameraManager.Instance.transform.position = CameraManager.Instance.startTargetPosition + new Vector3(0, CameraManager.Instance.cameraOffset, 0);
        CameraManager.Instance.targetPosition = CameraManager.Instance.startTargetPosition;
    }

    public static void Retry(Vector3 _position)
    {
        // Can only raise the target, never lower it. For example, with target y 10, ball y 7 and
        // offset 2, the check is 9 > 10, which fails, so the target stays at 10.
        if(_position.y + CameraManager.Instance.cameraOffset > CameraManager.Instance.targetPosition.y)
        {
            UpdateCameraTargetPosition(_position.y + Instance.cameraOffset);
        }
        
        Play();
    }
    
    private bool moveTargetPositionToBall;

    private void Update()
    {
        UpdateCameraAspect();
        
        if(playing)
        {
            // Update Target Position to Ball
            if(GameManager.BallObject.gameObject.activeInHierarchy)
            {
                float offset = GameManager.BallObject.transform.position.y - targetPosition.y;
                
                // Following is latched. It starts only when the ball is above the target while
                // grounded, and stops once the ball drops below the target.
                if(!moveTargetPositionToBall && offset > 0 && GameManager.BallObject.IsGrounded())
                {
                    moveTargetPositionToBall = true;
                }
                if(moveTargetPositionToBall && offset < 0)
                {
                    moveTargetPositionToBall = false;
                }
                
                if(moveTargetPositionToBall)
                {
                    // Eases toward the camera's y plus the ball-to-target gap plus
                    // `cameraTargetOffset`. At 60 fps with speed 0.125, each frame covers about
                    // 0.2% of the remaining distance.
                    targetPosition = Vector3.Lerp(targetPosition, new Vector3(transform.position.x, transform.position.y + offset + cameraTargetOffset, transform.position.z), Time.deltaTime * cameraTargetSpeed);
                }
                
                // Load Chunk
                if (transform.position.y > LevelGenManager.GetNextLevelChunkOffset() && lastChunkIndex < LevelGenManager.GetChunkIndex())
                {
                    // Storing the index makes each chunk index trigger at most one load, even
                    // while the camera stays past the threshold.
                    lastChunkIndex = LevelGenManager.GetChunkIndex();
                    LevelGenManager.LoadNextChunk();
                }   
            }
            
            // Move Const
            targetPosition = new Vector3(targetPosition.x, targetPosition.y + cameraConstSpeed * Time.deltaTime, targetPosition.z);
            
            // Update Camera Position
            transform.position = Vector3.Lerp(transform.position, new Vector3(targetPosition.x, targetPosition.y + cameraOffset, targetPosition.z), Time.deltaTime * cameraLerpSpeed);
        }
    }
    
    public static Vector2 GetCameraTargetPosition()
    {
        return CameraManager.Instance.targetPosition;
    }

    public static void UpdateCameraTargetPosition(float _y)
    {
        CameraManager.Instance.targetPosition = new Vector3(CameraManager.Instance.targetPosition.x, _y, CameraManager.Instance.targetPosition.z);
    }

    public static void AddToCameraTargetPosition(float _y)
    {
        CameraManager.Instance.targetPosition.SetY(CameraManager.Instance.targetPosition.y + _y);
    }

    private static void SetCameraPosition(float _y)
    {
        CameraManager.Instance.transform.position = new Vector3(CameraManager.Instance.transform.position.x, _y, CameraManager.Instance.transform.position.z);
    }
    
    /// <summary>
    /// Editor lines: orange marks the target, red marks the camera's resting height, and green
    /// marks the next chunk trigger height. A blue sphere marks the target.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Vector3 offset = new Vector3(7, 0, 0);
        
        Gizmos.color = new Color(1.0f, 0.75f, 0.25f, 1.0f);
        Gizmos.DrawLine(targetPosition - offset, targetPosition + offset);
        
        Gizmos.color = new Color(1.0f, 0.00f, 0.00f, 1.0f);
        Vector3 cameraPos = new Vector3(targetPosition.x, targetPosition.y + cameraOffset, targetPosition.z);
        Gizmos.DrawLine(cameraPos - offset, cameraPos + offset);
        
        Gizmos.color = new Color(0.00f, 1.00f, 0.00f, 1.0f);
        Vector3 nextChunk = new Vector3(0, LevelGenManager.GetNextLevelChunkOffset(), 0);
        Gizmos.DrawLine(nextChunk - offset, nextChunk + offset);
        
        Gizmos.color = new Color(0.00f, 0.00f, 1.00f, 1.0f);
        Gizmos.DrawSphere(targetPosition, 1);
    }

    Coroutine hitEffectCoroutine;
    
    public void HitEffect()
    {
        // Only one hit effect runs at a time, and calls made while it is running are ignored.
        if(hitEffectCoroutine == null)
        {
            hitEffectCoroutine = StartCoroutine(iHitEffect());
        }
    }
    
    IEnumerator iHitEffect()
    {
        float timer = 0.0f;
        while(timer < cameraHitLength)
        {
            // Samples the curve over time normalised to 0..1 and scales the base size. Coroutines
            // resume after `Update`, so this value overrides the `UpdateCameraAspect` reset for
            // that frame.
            mainCamera.orthographicSize = cameraSizeCurve.Evaluate(timer.Remap(0, cameraHitLength, 0, 1)) * cameraSize;
            
            timer += Time.deltaTime;
            yield return Time.deltaTime;
        }
        
        // Restores the unscaled size and clears the handle so the next hit can start.
        mainCamera.orthographicSize = cameraSize;
        hitEffectCoroutine = null;
    }
    
    private void UpdateCameraAspect()
    {
        float aspect = (float)Screen.width / Screen.height;
        // Keeps the visible width fixed. At 1080×1920 the aspect is 0.5625, and 1080 / 0.5625 /
        // 349 gives a size of about 5.50.
        mainCamera.orthographicSize = horizontalResolution / aspect / orthoScale;
        cameraSize = mainCamera.orthographicSize;
        // Blends the bottom collider's distance below the camera between the min and max offsets
        // according to where the aspect falls in the configured aspect range.
        var offset = Mathf.Lerp(minColliderOffset, maxColliderOffset, aspect.RemapSimple(maxAspect, minAspect));
        
        bottomCollider.offset = new Vector2(0, -offset);
    }
}
