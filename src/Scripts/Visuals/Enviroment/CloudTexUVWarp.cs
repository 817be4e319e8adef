using UnityEngine;
using UnityEngine.UI;

public class CloudTexUVWarp : MonoBehaviour
{
    [SerializeField] Image cloudImage;
    [SerializeField, Range(0f, 1f)] float uvSpeedX = 2f;
    [SerializeField] float uvSpeedAccel = 2f;
    [SerializeField] Material _material;
    Rect uvRect;

    void Awake()
    {
        cloudImage = GetComponent<Image>();
        uvRect = cloudImage.sprite.rect; // Get the current UV rect
        _material = cloudImage.material; // Get the material
    }

    void Update()
    {
        if (_material != null)
        {
            // Update the material's texture offset based on the time
            _material.SetTextureOffset("_MainTex", new Vector2(uvSpeedX, 0f));
            ScrollUV(uvSpeedAccel);
        }
    }

    void ScrollUV(float rate)
    {
        uvSpeedX += rate * Time.deltaTime;
    }

}
