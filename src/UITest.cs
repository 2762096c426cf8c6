using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using HOT.Battle;
using HexCore;

/// <summary>
/// Test panel for entering a level by id and checking every level file.
/// </summary>
public class UITest : MonoBehaviour 
{
    public Button btnFightLevel;
    public Button btnEditor;
    public InputField ifTest;

    public GameObject goBattle;
    public GameObject goEditor;
    public Button btnCheck;

	// Use this for initialization
	void Start () 
    {
        btnEditor.onClick.AddListener(OpenEditor);
        btnFightLevel.onClick.AddListener(FightLevel);
        btnCheck.onClick.AddListener(OnMissionCheck);
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void FightLevel()
    {
        // An empty or non-numeric level id does nothing.
        int level;
        if (!int.TryParse(ifTest.text, out level))
            return;
        goBattle.SetActive(true);
        goEditor.SetActive(false);

        BattleManager.Instance.PrepareBattle_Fight();
        BattleManager.Instance.batController.EnterLevel(level);
    }

    public void OpenEditor()
    {
        goBattle.SetActive(false);
        goEditor.SetActive(true);
    }

    public void OnMissionCheck()
    {
        Dictionary<int, HOT.Config.LevelInfo> dic = HOT.Config.ConfigMgr.Instance.GetLevelInfos();

        string strlevel = string.Empty;
        HexMap level = null;
        List<HexCell> list = null;
        foreach (var each in dic)
        {
            strlevel = HOT.Config.InfoHelper.ReadCfgFile("Configs/level/" + each.Key.ToString() + ".hms");
            // A Battle of its own for each file: GetMap("default") below gives the first map loaded.
            Battle bat = new Battle();
            BattleSerialization.DeSerialize(strlevel, bat);

            if(bat.DataMngr.BatData.BattleID != each.Key)
            {
                LogHelper.Log( string.Format("-----id和文件名不符：{0}-----", each.Key));
            }

            level = bat.DataMngr.MapMngr.GetMap("default");
            list = level.GetCells();
            for (int i = 0; i < list.Count; i++)
            {
                // Every cell type beyond hctBeach is logged as a bad terrain type.
                if(list[i].CellType > HexCellType.hctBeach)
                {
                    LogHelper.Log( string.Format("-----地形类型错误：{0},{1}-----", list[i].index.x, list[i].index.y));
                    
                }
            }

            LogHelper.Log(string.Format("{0}校验完毕", each.Key));
        }
    }
}
