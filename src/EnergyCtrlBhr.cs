/*
 * Shows an army's energy as a fill fraction of BattleDefine.Max_Energy and turns on the
 * full-energy effect when it is reached. SetData must run first, since it supplies the army and
 * the effect object that RefreshEnergy uses. ArmyCtrlBhr.SetVisible also calls RefreshEnergy, so
 * the effect follows visibility.
 */
using UnityEngine;
using HOT.Battle;

public class EnergyCtrlBhr : MonoBehaviour
{
    public UnityEngine.UI.Image energyImg;

    /// <summary>
    /// 能量满了的特效
    /// </summary>
    private GameObject effEnergyFull;

    private int curEnergy;

    private ArmyCtrlBhr army;

    public void SetData(ArmyCtrlBhr army,GameObject effEnergyFull)
    {
        this.army = army;
        curEnergy = army.Data.CurEnergy;
        this.effEnergyFull = effEnergyFull;
        RefreshEnergy();
    }

    /// <summary>
    /// 增加怒气
    /// </summary>
    /// <param name="energy"></param>
    public void AddEnergy(int energy)
    {
        curEnergy += energy;
        // Energy is clamped only at the top: with a maximum of 100, 90 plus 30 gives 100.
        curEnergy = Mathf.Min(curEnergy, BattleDefine.Max_Energy);
        RefreshEnergy();
    }

    /// <summary>
    /// 重置能量条
    /// </summary>
    public void ResetEnergy()
    {
        curEnergy = 0;
        RefreshEnergy();
    }

    /// <summary>
    /// 刷新能量条
    /// </summary>
    public void RefreshEnergy()
    {
        // The effect shows only when the army is visible and energy exactly equals the maximum.
        energyImg.fillAmount = curEnergy * 1f / BattleDefine.Max_Energy;
        //能量是否满了
        effEnergyFull.SetActive(army.Visible && curEnergy == BattleDefine.Max_Energy);
    }
}
