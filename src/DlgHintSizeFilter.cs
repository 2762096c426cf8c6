/*
 * Sizes a hint box to fit its text: SetHint sets the text and hides the box through its
 * CanvasGroup, then a coroutine waits one frame for the text layout before updating the height and
 * showing the box again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class DlgHintSizeFilter : MonoBehaviour {

    public Text txtHint;
    public RectTransform rect;
    private Vector2 newSize;

    // Use this for initialization
    void Start ()
    {
	
	}

    // Update is called once per frame
    void Update ()
    {

    }

    public void SetHint(string hint)
    {
        txtHint.text = hint;
        GetComponent<CanvasGroup>().alpha = 0;  //防止tip的闪动
        StartCoroutine(AdjustSize());
    }

    //解决Unity自动刷新布局不及时的问题,在文字改变后边框的大小随着文字大小改变
    IEnumerator AdjustSize()
    {
        yield return 1;
        var filter = txtHint.GetComponent<ContentSizeFitter>();
        filter.SetLayoutVertical();
        // Width is kept and height becomes the text height plus 25; text 80 units tall gives a box
        // 105 tall.
        newSize = new Vector2(rect.sizeDelta.x, txtHint.rectTransform.rect.height + 25);

        if (newSize != rect.sizeDelta)
        {
            rect.sizeDelta = newSize;
        }
        GetComponent<CanvasGroup>().alpha = 1;  //防止tip的闪动
    }
}
