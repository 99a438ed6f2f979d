using UnityEngine;

public class Water : MonoBehaviour
{
    Material mat;

    public float scrollSpeed = 0.5f;
    public float upSpeed = 0.25f;
    Vector2 offset = Vector2.zero;

    void Awake()
    {
        Renderer rend = GetComponent<Renderer>();

        // Gives this renderer its own copy, so changing the offset doesn't affect other users of
        // the shared material.
        rend.material = new Material(rend.sharedMaterial);
        mat = rend.material;

        // Starts from the material's authored offset instead of zero.
        offset = mat.GetTextureOffset("_MainTex");
    }

    void Update()
    {
        offset += new Vector2(Time.deltaTime * scrollSpeed, 0);
        offset = new Vector2(offset.x, Mathf.PingPong(Time.time * upSpeed, 1));
        mat.SetTextureOffset("_MainTex", offset);
    }

    void OnDestroy()
    {
        // The copy made in Awake belongs to this object alone, so it goes with it.
        Destroy(mat);
    }
}
