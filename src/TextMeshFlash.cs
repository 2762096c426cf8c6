using UnityEngine;
using UnityEngine.UI;

public class TextMeshFlash : MonoBehaviour {
    TextMesh txt;
    float curTime = 1f;
    float halfTime = 1f;
    /// <summary>
    /// True while alpha falls; flips at each end of the ramp.
    /// </summary>
    bool fade = true;

    void Awake() {
        txt = GetComponent<TextMesh>();
    }

    void Update () {
        // Does nothing when no TextMesh was found in Awake.
        if(null != txt) {
            if (fade) {
                curTime -= Time.deltaTime;
                if (curTime <= 0f) {
                    curTime = 0f;
                    fade = false;
                }
            } else {
                curTime += Time.deltaTime;
                if (curTime >= halfTime) {
                    curTime = halfTime;
                    fade = true;
                }
            }
            // Alpha is curTime/halfTime; e.g. 0.5 of 1 second gives half opacity, so one fade-out
            // plus fade-in takes two seconds.
            txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, curTime / halfTime);
        }
	}
}
