/*
 * Drives the map editor screen. The new, load and exit buttons all go through NeedToSave, which
 * records the pending operation in CurOp. If a battle exists, it first asks whether to save, and
 * then DoNo carries the operation out. Creating a mission opens DlgNewMission, whose callback
 * builds a new battle and map through BattleManager and hooks cell clicks. Each click on a cell
 * becomes an add or a removal of terrain, blue armies or birth points, depending on the operation
 * and choice currently set in DlgRightPanel. Save and load only show a toast saying the feature is
 * not yet available.
 */
using HexCore;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using HOT.Common;
using HOT.Battle;
using HOT.Data;
using HOT.Config;

namespace HOT.UI
{
    public class DlgMapEditor : MonoBehaviour
    {
        public Button btnNew;
        public Button btnSave;
        public Button btnLoad;
        public Button btnShowPnl;
        public Button btnExit;

        public Action OnCancelEditor;
        public DlgNewMission dlgCreate;
        public DlgRightPanel dlgRightPanel;
        public Text txtHint;

        /// <summary>
        /// Pending operation code set by NeedToSave and read by DoNo after the save prompt: 0 new,
        /// 1 load, 2 exit. Any other value makes DoNo do nothing.
        /// </summary>
        private int CurOp;
        private string FilePath = string.Empty;
        // Use this for initialization
        void Start()
        {
            btnNew.onClick.AddListener(OnBtnNewMission);
            btnSave.onClick.AddListener(OnBtnSaveMission);
            btnLoad.onClick.AddListener(OnBtnLoadMission);
            btnShowPnl.onClick.AddListener(ShowToolPnl);
            btnExit.onClick.AddListener(Cancel);
        }

        // Update is called once per frame
        void Update()
        {
        }

        /// <summary>
        /// 显示右边工具栏
        /// </summary>
        private void ShowToolPnl()
        {
            dlgRightPanel.gameObject.SetActive(!dlgRightPanel.gameObject.activeSelf);
        }

        /// <summary>
        /// 测试战斗
        /// </summary>
        private void TestFight()
        {
            // Opens a file picker for the hms extension; an empty path, such as from a cancelled
            // picker, ends the test without loading anything.
            string fpath = OpenFileDlg.OpenFile("hms");
            if (string.IsNullOrEmpty(fpath))
                return;
            string bstr = File.ReadAllText(fpath);
            // Loads the battle from the file text using every army the player owns, then hooks
            // cell clicks and shows the mission title and size.
            BattleManager.Instance.LoadBattleField_Fight(bstr, Player.Instance.pArmyMngr.GetAllArmys());
            AddListenerToCell();
            ShowMissionInfo();
        }

        /// <summary>
        /// 开始战斗
        /// </summary>
        private void BeginFight()
        {
            BattleManager.Instance.StartBattle();
        }

        /// <summary>
        /// 红方结束
        /// </summary>
        private void OrderOver()
        {
            BattleManager.Instance.batController.RedActOver();
        }


        /// <summary>
        /// 退出编辑器
        /// </summary>
        private void Cancel()
        {
            NeedToSave(2);
        }

        /// <summary>
        /// Unhooks the cell handler only while a battle exists, because the grid event belongs to
        /// that battle's display. It then destroys the battle, clears the hint and path, hides the
        /// editor and finally notifies OnCancelEditor.
        /// </summary>
        private void CancelEditor()
        {
            //取消显示
            if (BattleManager.Instance.IsExistBattle())
            {
                BattleHelper.DisplayMngr.GridEvent.onClickCell -= OnCellClick;
            }
            BattleManager.Instance.DestroyBattle();
            txtHint.text = string.Empty;
            FilePath = string.Empty;
            this.gameObject.SetActive(false);
            if (OnCancelEditor == null)
                return;
            OnCancelEditor();
        }

        /// <summary>
        /// 新建任务
        /// </summary>
        private void OnBtnNewMission()
        {
            NeedToSave(0);
        }

        private void OpenCreateDlg()
        {
            dlgCreate.gameObject.SetActive(true);
            // The callback is reassigned each time the dialog opens, so the dialog only ever calls
            // back into this editor's NewMission.
            dlgCreate.OnNewMission = NewMission;
        }

        private void OnBtnSaveMission()
        {
            SaveMission();
        }

        private void OnBtnLoadMission()
        {
            NeedToSave(1);
        }

        /// <summary>
        /// Starts a fresh battle and hooks cell clicks before the map is created. It then sets grid
        /// event mode 1, names the battle after the title, closes the create dialog and shows the
        /// hint text.
        /// </summary>
        private void NewMission(string title, int rows, int cols)
        {
            BattleManager.Instance.NewBattle();
            AddListenerToCell();
            BattleManager.Instance.battle.CreateMap(title, rows, cols);
            BattleManager.Instance.battle.SetGridEvent(1);
            BattleHelper.DataMngr.BatData.BattleName = title;
            dlgCreate.gameObject.SetActive(false);
            ShowMissionInfo();
        }

        private void SaveMission()
        {
            ConfirmManager.Instance.ShowToast("功能暂未开放");
        }

        private void LoadMission()
        {
            ConfirmManager.Instance.ShowToast("功能暂未开放");
        }

        /// <summary>
        /// 是否需要保存战局
        /// </summary>
        /// <param name="tag"> 0-新建，1-加载，2-退出</param>
        private void NeedToSave(int tag)
        {
            // CurOp must be stored before the prompt, because the YES and NO callbacks run later
            // and learn the operation only from this field.
            CurOp = tag;
            if (BattleManager.Instance.IsExistBattle())
            {
                // With no battle open there is nothing to save, so the pending operation runs at
                // once through DoNo.
                ConfirmManager.Instance.ShowConfirm_YESNO("当前正在编辑，是否保存？", DoYes, DoNo);
            }
            else
                DoNo();
        }

        private void DoYes()
        {
            // Saving runs first, then the same path as NO continues the pending operation, so YES
            // never cancels the new, load or exit.
            SaveMission();
            DoNo();
        }

        private void DoNo()
        {
            if (CurOp == 0)
            {
                OpenCreateDlg();
            }
            else if (CurOp == 1)
            {
                LoadMission();
            }
            else if (CurOp == 2)
            {
                CancelEditor();
            }
        }

        private void AddListenerToCell()
        {
            // Removing before adding keeps exactly one subscription. Repeated calls from
            // NewMission or TestFight therefore never make one click fire the handler twice.
            BattleHelper.DisplayMngr.GridEvent.onClickCell -= OnCellClick;
            BattleHelper.DisplayMngr.GridEvent.onClickCell += OnCellClick;
        }

        public void OpenEditor()
        {
            gameObject.SetActive(true);
        }

        public void ShowMissionInfo()
        {
            // Width is the column count and Height the row count of the current map. For example,
            // a mission named A with a 10 by 12 map shows "A (尺寸:10×12)".
            txtHint.text = string.Format("{0} (尺寸:{1}×{2})", BattleHelper.DataMngr.BatData.BattleName, BattleHelper.DataMngr.MapMngr.GetMap().Width, BattleHelper.DataMngr.MapMngr.GetMap().Height);
        }

        #region 点击cell响应
        public void OnCellClick(HexCore.CellPos index)
        {
            // In drag mode clicks only move the view, so no map edit happens.
            if (dlgRightPanel.Opty == OpType.otDrag)
                return;
            HexMap map = BattleHelper.DataMngr.MapMngr.GetMap();
            // Range is judged from the map's Width and Height, not from the cells that exist. A
            // removed cell inside the bounds can therefore be added again.
            if (!map.IsInMapRange(index))
                return;
            // Any operation other than add or erase leaves the map unchanged.
            if (dlgRightPanel.Opty == OpType.otAdd)
            {
                AddSomeThing(map, index);
            }
            else if (dlgRightPanel.Opty == OpType.oterase)
            {
                RemoveSomeThing(map, index);
            }
        }

        private void AddSomeThing(HexMap map, CellPos index)
        {
            if (dlgRightPanel.Choicety == ChoiceType.ctCell)
            {
                // A missing cell is created first, so a terrain choice can restore a cell that an
                // earlier erase removed before its type is set.
                if (!map.IsIndexExist(index))
                    map.AddCell(index);
                //增加地形
                if (MutexHelper.CanAddTerrainToCell(BattleHelper.DataMngr, index, (HexCellType)dlgRightPanel.CurChoiceID))
                    map.SetCellType(index, (HexCellType)dlgRightPanel.CurChoiceID);
            }
            else if (dlgRightPanel.Choicety == ChoiceType.ctForce)
            {
                // Armies placed in the editor always belong to the blue camp; MutexHelper decides
                // whether the cell may take this army.
                if (MutexHelper.CanAddArmyToCell(map, index, dlgRightPanel.CurChoiceID))
                    BattleManager.Instance.battle.AddArmy_edt(index, dlgRightPanel.CurChoiceID, LordDCamp.Blue);
            }
            else
            {
                // Any choice type other than cell or force is treated as a birth point.
                if (MutexHelper.CanAddBirthToCell(BattleHelper.DataMngr, index))
                    BattleManager.Instance.battle.AddBirthPos_edt(index);
            }
        }

        private void RemoveSomeThing(HexMap map, CellPos index)
        {
            if (dlgRightPanel.Choicety == ChoiceType.ctCell)
            {
                // Erasing a cell first clears its birth point and blue army, so nothing is left on
                // a cell that no longer exists.
                BattleManager.Instance.battle.RemoveBirthPos_edt(index);
                BattleManager.Instance.battle.RemoveArmy_edt(index, LordDCamp.Blue);
                map.RemoveCell(index);
            }
            else if (dlgRightPanel.Choicety == ChoiceType.ctForce)
            {
                BattleManager.Instance.battle.RemoveArmy_edt(index, LordDCamp.Blue);
            }
            else
            {
                BattleManager.Instance.battle.RemoveBirthPos_edt(index);
            }
        }
        #endregion

    }
}
