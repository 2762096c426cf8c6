/*
 * Shows one level entry in a level list. SetData fills in the score, name and locked state from
 * LevelManager and ConfigMgr. A click on the Button on this object passes the level id to the
 * callback, but only while the entry is open.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using HOT.Data;
using HOT.Config;
using HOT.Around;

public class DlgLevelItem : MonoBehaviour {

	public Text txtScore;
	public Text txtName;
	public Text txtTimes;
	public Image imgClose;
	
	public Action<int> OnItemClick;
	
	void Start () {
		// The Button is looked up on this same object. Without one, clicks never reach OnClick and
		// the callback never fires.
		Button btn = this.GetComponent<Button>();
		if (btn != null)
			btn.onClick.AddListener(OnClick);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public int Groupid = 0;
	public int Levelid = 0;
	
	/// <summary>
	/// Each call replaces any earlier callback, and the times text is always hidden here.
	/// </summary>
	public void SetData(int gid, int lid, bool Open, Action<int> OnClick)
	{
		Groupid = gid;
		Levelid = lid;
		OnItemClick = OnClick;
		
		var sc = LevelManager.Instance.GetLevelScore(Levelid);
		UpdateScore(sc);
		
		var ld = ConfigMgr.Instance.GetLevel(lid);
		txtName.text = ld.name;

		txtTimes.gameObject.SetActive(false);
		
		SetOpen(Open);
	}
	
	public void UpdateScore(int Score)
	{
		txtScore.text = Score.ToString();
		
		// A positive score tints the background; a score of zero or less sets it back to white.
		var img = this.GetComponent<Image>();
		if(img != null)
		{
			if (Score > 0)
				img.color = new Color(0.219607843f, 0.956862745f, 0.619607843f);
			else
				img.color = new Color(1, 1, 1);
		}
	}
	
	private bool IsOpen = false;
	public void SetOpen(bool Open)
	{
		IsOpen = Open;
		txtScore.gameObject.SetActive(IsOpen);
		imgClose.gameObject.SetActive(!IsOpen);
	}

	private void OnClick()
	{
		// Clicks on a locked entry are ignored, so a locked level can't be picked.
		if (IsOpen)
		{
			if (OnItemClick != null)
				OnItemClick(Levelid);
		}
	}
}
