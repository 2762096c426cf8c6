/*
 * Keeps the best score for each level and which level groups are open, and saves the scores to
 * PlayerPrefs as JSON. A level counts as enterable once it has an entry in the score table.
 * Opening a group adds a zero entry for each of its levels and marks the group open; group 1 opens
 * at construction. PassLevel raises the current level's score if the new one is higher, then opens
 * the next group and saves. Load restores saved scores and reopens their groups.
 */
using System;
using System.Collections.Generic;
using HOT.Config;

namespace HOT.Around {
public class LevelManager
{
	/// <summary>
	/// This runs from the static Instance initializer, so ConfigMgr.Instance must already hold
	/// group and level data when it runs.
	/// </summary>
	public LevelManager()
	{
		dicScore = new Dictionary<int, int>();
		dicGroups = new Dictionary<int, int>();
		CurLevel = 0;
		Init();
	}

	public int CurLevel;

	public LevelInfo LvlInfo {
		get {
			return ConfigMgr.Instance.GetLevel(CurLevel);
		}
	}

	public GroupInfo GpInfo {
		get {
			return ConfigMgr.Instance.GetGroup(LvlInfo.group_id);
		}
	}

	public string CurLevelName {
		get {
			return InfoHelper.GetLevelName(CurLevel);
		}
	}

	public int GetLevelScore(int lid = 0)
	{
		// A lid of 0 means the current level. Levels with no entry read as 0, the same as unplayed
		// ones.
		if (lid == 0)
			lid = CurLevel;

		if (dicScore.ContainsKey(lid))
			return dicScore[lid];
		return 0;
	}

	public void EnterLevel(int Levelid)
	{
		CurLevel = Levelid;
	}

	public bool CanEnterLevel(int Levelid)
	{
		return dicScore.ContainsKey(Levelid);
	}

	public int GetNextLevel()
	{
		return (LvlInfo == null) ? 0 : LvlInfo.next_id;
	}

	public Dictionary<int, int> GetAllGroups()
	{
		return dicGroups;
	}

	public void PassLevel(int Score)
	{
		// Only levels that are already open are updated. For example, a stored 2 with Score 3
		// becomes 3 and fires the event, while Score 1 leaves it at 2. The next group opens and
		// the table is saved either way.
		if (!dicScore.ContainsKey(CurLevel))
			return;
		
		if (dicScore[CurLevel] < Score)
		{
			dicScore[CurLevel] = Score;

			if (OnScoreChanged != null)
				OnScoreChanged(CurLevel, Score);
		}
		
		OpenGroup(GpInfo.next_id);
		
		Save();
	}

	public Dictionary<int, int> GetAllScore()
	{
		return dicScore;
	}

	public int GetTotalScore()
	{
		int rlt = 0;
		foreach (var p in dicScore)
		{
			rlt += p.Value;
		}

		return rlt;
	}

	public bool IsGroupOpen(int groupid)
	{
		return groupid > 0 && dicGroups.ContainsKey(groupid) && dicGroups[groupid] == 1;
	}

	public void Reset()
	{
		CurLevel = 0;
	}

	public int GetFirstUnPassLevel()
	{
		// Returns the first zero-score key in dictionary enumeration order, or 0 when every level
		// has a score.
		foreach (var p in dicScore)
		{
			if (p.Value == 0)
				return p.Key;
		}
		return 0;
	}

	public void Save()
	{
		UnityEngine.PlayerPrefs.SetString("score", Newtonsoft.Json.JsonConvert.SerializeObject(dicScore));
	}
	
	public void Load()
	{
		var js = UnityEngine.PlayerPrefs.GetString("score");
		if (string.IsNullOrEmpty(js)) return;

		LevelInfo info = null;

		var dd = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<int, int>>(js);
		foreach (var p in dd)
		{
			info = ConfigMgr.Instance.GetLevel(p.Key);
			// Entries for levels missing from the config are dropped rather than restored.
			if (info != null)
			{
				dicScore[p.Key] = p.Value;
				SetGroupOpen(info.group_id);
			}
			else
			{
				dicScore.Remove(p.Key);
			}
		}
	}
	
	public static LevelManager Instance = new LevelManager();
#region member
	private Dictionary<int, int> dicScore;
	private Dictionary<int, int> dicGroups;
	
	public Action<int, int> OnScoreChanged;
	public Action<int> OnGroupOpen;
#endregion	
	
	private void Init()
	{
		var datag = ConfigMgr.Instance.GetGroupInfos();
		foreach (var p in datag)
		{
			dicGroups.Add(p.Key, 0);
		}
		OpenGroup(1);
	}

	private void OpenGroup(int Groupid)
	{
		// Group 0 means no group. A group that is already open is skipped, so its existing scores
		// are kept.
		if (Groupid == 0 || dicGroups[Groupid] != 0)
			return;
		
		var datal = ConfigMgr.Instance.GetLevelInfos();
		foreach (var p in datal)
		{
			if (p.Value.group_id == Groupid && !dicScore.ContainsKey(p.Key))
			{
				dicScore.Add(p.Key, 0);
			}
		}
		
		SetGroupOpen(Groupid);
	}

	private void SetGroupOpen(int Groupid)
	{
		// OnGroupOpen fires only when a group changes from closed to open.
		if (dicGroups[Groupid] != 1)
		{
			dicGroups[Groupid] = 1;
			if (OnGroupOpen != null)
				OnGroupOpen(Groupid);
		}
	}
}
}
