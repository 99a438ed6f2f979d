using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Floating text for points and coins: it rises and fades out over a second at speed 1, then
/// destroys itself.
/// </summary>
public class ScorePopup : MonoBehaviour
{
    public Text text;
    public float riseSpeed = 1f;

    float animationSpeed = 1f;
    float t;

    public void SetText(string _text)
    {
        text.text = _text;
    }

    public void SetColor(Color _color)
    {
        text.color = _color;
    }

    public void SetAnimationSpeed(float _speed)
    {
        animationSpeed = _speed;
    }

    void Update()
    {
        t += Time.deltaTime * animationSpeed;
        transform.position += Vector3.up * (riseSpeed * animationSpeed * Time.deltaTime);
        text.color = new Color(text.color.r, text.color.g, text.color.b, 1f - t);
        if (t >= 1f)
        {
            Destroy(gameObject);
        }
    }
}
