using UnityEngine;

/// <summary>
/// The hand that shows the shot: from where it stands it pulls back along dragOffset, then starts
/// again, one gesture every animationTime seconds of unscaled time.
/// </summary>
public class HandAnimation : MonoBehaviour
{
    public Vector3 dragOffset = new Vector3(-50f, -150f, 0f);

    Vector3 startPosition;
    float animationTime = 1f;
    float t;

    void Awake()
    {
        startPosition = transform.localPosition;
    }

    public void SetHandActive(bool _active)
    {
        gameObject.SetActive(_active);
    }

    public void SetAnimationTime(float _time)
    {
        animationTime = _time;
        t = 0f;
    }

    void Update()
    {
        t += TimeManager.unscaledDeltaTime;
        if (t > animationTime)
        {
            t -= animationTime;
        }
        transform.localPosition = startPosition + dragOffset * (t / animationTime);
    }
}
