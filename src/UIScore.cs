/*
 * Shows a score as up to four digit images taken from the SpriteAtlas component on the same
 * object. Arrows show whether it beats or falls below the best score.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScore : MonoBehaviour
{
    public Image imgS1;
    public Image imgS2;
    public Image imgS3;
    public Image imgS4;
    public Image imgUp;
    public Image imgDown;

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    public void SetScore(int Score, int HScore)
    {
        SpriteAtlas atlas = GetComponent<SpriteAtlas>();
        // Without the atlas nothing changes, and the previous digits stay visible.
        if (atlas == null) return;

        string strScore = Score.ToString();

        ClearScore();
        // One image per character: 350 fills imgS1 to imgS3 with "3", "5", "0" and leaves imgS4
        // hidden; SetImage ignores digits after the fourth.
        for (int i = 0; i < strScore.Length; i++)
        {
            SetImage(i, atlas.GetSprite(strScore[i].ToString()));
        }

        SetUpDown(Score, HScore);
    }

    private void SetImage(int index, Sprite sp)
    {
        switch (index)
        {
            case 0:
                imgS1.sprite = sp;
                imgS1.gameObject.SetActive(true);
                break;
            case 1:
                imgS2.sprite = sp;
                imgS2.gameObject.SetActive(true);
                break;
            case 2:
                imgS3.sprite = sp;
                imgS3.gameObject.SetActive(true);
                break;
            case 3:
                imgS4.sprite = sp;
                imgS4.gameObject.SetActive(true);
                break;
        }
    }

    private void SetUpDown(int Score, int HScore)
    {        
        // For example, 120 against 100 shows only the up arrow; equal scores show neither.
        imgUp.gameObject.SetActive(Score > HScore);
        imgDown.gameObject.SetActive(Score < HScore);
    }

    private void ClearScore()
    {
        imgS1.gameObject.SetActive(false);
        imgS2.gameObject.SetActive(false);
        imgS3.gameObject.SetActive(false);
        imgS4.gameObject.SetActive(false);
        imgUp.gameObject.SetActive(false);
        imgDown.gameObject.SetActive(false);

    }
}
