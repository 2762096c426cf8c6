/*
 * Holds the local player's profile: nickname, money, stars and an army manager. Nickname and money
 * are written to PlayerPrefs on each change. Stars are not saved; they are recomputed as the total
 * of all level scores whenever LevelManager reports a score change, once Init has subscribed.
 * SetStars and SetMoney each raise OnInfoChanged with the matching EPlayerInfoType value.
 */
using System;
using UnityEngine;

namespace HOT.Data
{
public class Player {
	public Player() {
		pArmyMngr = new PlayerArmyManager();

		PlayerId = SystemInfo.deviceUniqueIdentifier;
	}	

	public string NickName { private set; get; }
	public int Stars { private set; get; }
	public int Money { private set; get; }
	public string PlayerId { private set; get; }

	public void Destroy() {
		pArmyMngr.Destroy();
	}

	public void Init() {
		// Must run before levels are passed, or the star total won't follow score changes. Each
		// extra call adds another subscription.
		Around.LevelManager.Instance.OnScoreChanged += OnLevelScoreChanged;
	}
	
	public void SetNickName(string val) {
		NickName = val;
		Save();
	}

	public void SetStars(int val) {
		Stars = val;

		if (OnInfoChanged != null)
			OnInfoChanged((int)EPlayerInfoType.Star);
	}

	public void SetMoney(int val) {
		Money = val;
		Save();

		if (OnInfoChanged != null)
			OnInfoChanged((int)EPlayerInfoType.Money);
	}

	private void OnLevelScoreChanged(int level, int score)
	{
		SetStars(Around.LevelManager.Instance.GetTotalScore());
	}

	public void Save() {
		PlayerPrefs.SetString("nickname", NickName);
		PlayerPrefs.SetInt("money", Money);
	}
	
	public void Load() {
		NickName = PlayerPrefs.GetString("nickname");
		Money = PlayerPrefs.GetInt("money");
	}

	public static Player Instance = new Player();
	
#region player info
	public Action<int> OnInfoChanged;
#endregion
#region army info
	public PlayerArmyManager pArmyMngr = null;
	public bool IsAutoLogin = true;
#endregion
}

public enum EPlayerInfoType
{
	Star = 1,
	Money,
}
}
