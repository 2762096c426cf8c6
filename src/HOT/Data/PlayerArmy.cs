/*
 * Tracks the player's armies in a dictionary keyed by a generated GUID token, not by army id.
 * NewArmy creates an army with a fresh token and registers it. AddArmy ignores a token that is
 * already present, and KillArmy removes an army before destroying it. LoadPlayerArmys creates one
 * level-1 army for each configured army whose army_id is below 10.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using HOT.Config;

namespace HOT.Data
{
public class PlayerArmy {
	public PlayerArmy() {
		CurLevel = 1;
	}

	public string ArmyToken;
	public int ArmyId;
	
	public int CurLevel; // Army Level
	
	public ArmyInfo Info {
		get {
			return null;
		}
	}
	
	// 升级
	public void Upgrade()
	{
		// Level goes up by one per call and stops at DataDefine.Max_ArmyLevel.
		if (CurLevel < DataDefine.Max_ArmyLevel)
			CurLevel++;
	}

	public void Destroy() {
	}
}

public class PlayerArmyManager
{
	public Dictionary<string, PlayerArmy> DicArmys;
	
	public PlayerArmyManager()
	{
		DicArmys = new Dictionary<string, PlayerArmy>();
	}

	public void Destroy() {
		DicArmys.Clear();
	}

	public void Init() {
		LoadPlayerArmys();
	}
	
	public PlayerArmy GetArmy(string Armyid)
	{
		if (DicArmys.ContainsKey(Armyid))
		{
			return DicArmys[Armyid];
		}
		return null;
	}

	public List<PlayerArmy> GetAllArmys()
	{
		return DicArmys.Values.ToList<PlayerArmy>();
	}

	public PlayerArmy NewArmy()
	{
		PlayerArmy army = new PlayerArmy();
		army.ArmyToken = System.Guid.NewGuid().ToString();
		AddArmy(army);

		return army;
	}

	public void AddArmy(PlayerArmy army)
	{
		if(GetArmy(army.ArmyToken) != null)
			return;
		
		DicArmys.Add(army.ArmyToken, army);
	}

	public void RemoveArmy(PlayerArmy army)
	{
		if (GetArmy(army.ArmyToken) != null)
			DicArmys.Remove(army.ArmyToken);
	}

	public void KillArmy(PlayerArmy army)
	{
		RemoveArmy(army);
		army.Destroy();
	}

	/// <summary>
	/// Each call adds another set of armies, because every token is new and existing entries are
	/// not cleared.
	/// </summary>
	public void LoadPlayerArmys() {
		// 创建默认兵种，基础兵种最多只有九种，第一层的兵种是1~9
		Dictionary<int, ArmyInfo> armyInfos = ConfigMgr.Instance.GetArmyInfos();
		
		foreach (KeyValuePair<int, ArmyInfo> info in armyInfos)
		{
			// 第一层
			if (info.Value.army_id < 10)
			{
				PlayerArmy army = NewArmy();
				army.ArmyId = info.Value.army_id;
				army.CurLevel = 1;
			}
		}	
	}
}
}
