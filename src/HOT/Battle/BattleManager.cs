/*
 * Holds the single current battle behind the static Instance and drives its life cycle. NewBattle
 * replaces any existing battle and wires it to the HexGrid, MapArmy and MapEffect children of
 * tfBattle. The two Load methods then fill it from serialized data, show it, and set the grid's
 * click mode for editing or for fighting. Fighting needs PrepareBattle_Fight to create
 * batController before StartBattle, which starts the controller and then the battle.
 */
using System.Collections.Generic;
using UnityEngine;
using HexCore;
using HOT.Data;

namespace HOT.Battle
{
    public class BattleManager
    {
        public static BattleManager Instance = new BattleManager();

        public Battle battle;

        public Transform tfBattle;

        public BattleController batController;

        public BattleManager()
        {

        }


        public void Destroy()
        {
            battle.Destroy();
        }

        public void Init()
        {
        }

        public void NewBattle()
        {
            if (battle != null)
            {
                // The old battle is destroyed before the new one is created, so only one exists at
                // a time.
                DestroyBattle();
            }
            battle = new Battle();

            InitBattle();
        }

        public void DestroyBattle()
        {
            if (battle == null)
            {
                return;
            }
            
            battle.Destroy();
            // Clearing the field makes IsExistBattle return false and lets a later NewBattle skip
            // destruction.
            battle = null;
        }

        private void InitBattle()
        {
            // Without tfBattle the new battle is left without Init. A missing child transform
            // passes null for that component.
            if (tfBattle == null)
            {
                return;
            }

            HexGrid hexGrid = null;
            HexTouch hexTouch = HexTouch.Instance;
            MapArmy mapArmy = null;
            MapEffect mapEffect = null;
            
            Transform tf = tfBattle.Find("HexGrid");
            if (tf != null)
            {
                hexGrid = tf.GetComponent<HexGrid>();
            }

            tf = tfBattle.Find("MapArmy");
            if (tf != null)
            {
                mapArmy = tf.GetComponent<MapArmy>();
            }

            tf = tfBattle.Find("MapEffect");
            if (tf != null)
            {
                mapEffect = tf.GetComponent<MapEffect>();
            }

            battle.Init(hexGrid, hexTouch, mapArmy, mapEffect);
        }

        public void PrepareBattle_Editor()
        {
            
        }

        public void LoadBattleField_Editor(string data)
        {
            NewBattle();

            BattleSerialization.DeSerialize(data, battle);
            battle.ShowMap();
            battle.ShowArmy();
            battle.ShowBattleData();
            battle.SetGridEvent(HexGrid.HexGrid_Click_Type.ht_edit_Battle);
        }

        public void PrepareBattle_Fight()
        {
            // Runs once: a later call keeps the existing controller and its UI. The UI is the
            // BattleUI component on the scene object named BattleCanvas.
            if(batController != null) {
                return;
            }
            batController = new BattleController();

            GameObject comp = GameObject.Find("BattleCanvas");
            batController.batUI = comp.GetComponent<BattleUI>();
        }


        public void LoadBattleField_Fight(string data, List<PlayerArmy> PlayerArmys)
        {
            NewBattle();

            BattleSerialization.DeSerialize(data, battle);
            battle.ShowMap();
            battle.ShowArmy();
            battle.ShowBattleData();
            // Unlike the editor load, the fight load also prepares placement of the player's
            // armies and clears StrategyMgr.
            battle.PrepareForPlace(PlayerArmys);
            battle.SetGridEvent(HexGrid.HexGrid_Click_Type.ht_fight_Battle);

            StrategyMgr.Instance.Clear();
        }


        public void StartBattle()
        {
            // Needs PrepareBattle_Fight and a loaded battle beforehand, since both batController
            // and battle are dereferenced here.
            batController.Start();
            battle.Start();
        }


        public string SaveBattleField()
        {
            return BattleSerialization.Serialize(battle);
        }

        public bool IsExistBattle()
        {
            return battle != null;
        }

        public void ClearBattle()
        {
            battle.Clear();
        }
    }
}
