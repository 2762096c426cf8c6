using UnityEngine;
using UnityEngine.UI;

using HOT.Config;

/// <summary>
/// One row of a buff list, showing an icon and its text.
/// </summary>
public class DlgBuffItem : MonoBehaviour
{
    public Image imgIcon;
    public Text txtDesc;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetData(Sprite sp, string desc)
    {
        imgIcon.sprite = sp;
        txtDesc.text = desc;
    }
}
