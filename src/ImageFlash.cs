using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Flashes the Image alpha down to 0 and back up to 1 while enabled, taking halfTime seconds each
/// way, as TextMeshFlash does for a TextMesh.
/// </summary>
public class ImageFlash : MonoBehaviour
{
    Image img;
    float curTime = 1f;
    float halfTime = 1f;
    bool fade = true;

    void Awake()
    {
        img = GetComponent<Image>();
    }

    void Update()
    {
        if (null != img)
        {
            if (fade)
            {
                curTime -= Time.deltaTime;
                // Clamped so the alpha never leaves 0 to 1, even after a long frame.
                if (curTime <= 0f)
                {
                    curTime = 0f;
                    fade = false;
                }
            }
            else
            {
                curTime += Time.deltaTime;
                if (curTime >= halfTime)
                {
                    curTime = halfTime;
                    fade = true;
                }
            }
            img.color = new Color(img.color.r, img.color.g, img.color.b, curTime / halfTime);
        }
    }
}
