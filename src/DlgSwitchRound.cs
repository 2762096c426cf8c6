using UnityEngine;
using UnityEngine.UI;

using HOT.Battle;

public class DlgSwitchRound : MonoBehaviour
{
    public Image imgRed;
    public Image imgBlue;

    public System.Action OnEnd;

    // Speed of sliding, hundreds of UI pixels per second
    public float Speed = 6;
    // Stay on the top after sliding, time in second.
    public float StayAfterSlide = 0.65f;    

    private float StartY;
    private WhosTurn CurWT;
    private float CurDistance;
    private float Distance = 486;

    private bool Running;
    private float delta;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (false == Running) return;

        // Speed is in hundreds of pixels per second: at 6 and a 0.02 s frame the banner moves 12
        // pixels.
        delta = Speed * Time.deltaTime * 100;
        // The last step is capped so the banner stops exactly at Distance instead of overshooting.
        delta = Mathf.Min(delta, Distance - CurDistance);
        CurDistance += delta;
        transform.localPosition += new Vector3(0, 0 - delta, 0);

        if(CurDistance >= Distance)
        {
            OnRunningEnd();
        }
    }

    /// <summary>
    /// Restarts from the top and cancels a slide already running or its pending close; any
    /// earlier end callback is replaced.
    /// </summary>
    public void DoSilde(WhosTurn wt, System.Action EndCall)
    {
        Running = false;
        StopAllCoroutines();
        CurWT = wt; 
        OnEnd = EndCall;

        imgRed.gameObject.SetActive(wt == WhosTurn.wtRed);
        imgBlue.gameObject.SetActive(wt == WhosTurn.wtBlue);

        StartY = 0;
        RectTransform rectTrans = transform.GetComponent<RectTransform>();
        rectTrans.anchoredPosition = new Vector2(0, StartY);

        RectTransform canvas = GetCanvas();
        // Half the canvas height plus half the banner height; with a 1080 canvas and 200 banner
        // that is 640.
        Distance = canvas.rect.height * 1.0f / 2 + rectTrans.rect.height / 2;

        gameObject.SetActive(true);       
        CurDistance = 0;
        Running = true;
    }

    private void OnRunningEnd()
    {
        Running = false;

        StartCoroutine(CloseDialog());        
    }

    private System.Collections.IEnumerator CloseDialog()
    {
        yield return new WaitForSeconds(StayAfterSlide);
        gameObject.SetActive(false);        
        // Cleared after calling so a later slide cannot invoke the same callback again.
        OnEnd?.Invoke();
        OnEnd = null;
    }

    /// <summary>
    /// 获取Canvas
    /// </summary>
    /// <returns></returns>
    private RectTransform GetCanvas()
    {        
        Transform tf = transform.parent;
        while (tf != null && tf.GetComponent<Canvas>() == null)
        {
            tf = tf.parent;
        }
        if (tf != null)
        {            
            return tf.GetComponent<RectTransform>();
        }
        return null;
    }
}
