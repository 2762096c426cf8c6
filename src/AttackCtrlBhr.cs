/*
 * Stages one attack as a timed set of coroutines on the attacker. StartAttack records the battle
 * results, then each Play step computes its own delay from shared timing fields and schedules
 * itself. The call order in StartAttack matters: PreShineCells sets preShineTime,
 * PlayAttackAnimation sets selfAttckTime, PlayEnemyCounterAttack sets counterTime and
 * PlaySelfLaunchBullet sets bulletFlyTime, all before later steps read them. A red flash comes
 * first, then the attack and counterattack animations and the bullets, then hit effects, and
 * finally damage, anger, deaths and the completion callback. Besieging neighbours reuse this
 * component through PlayBesiegeAttackAnimation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

using HexCore;
using HOT.Battle;
using HOT.Battle.Calculator;
using HOT.Data;

public class AttackCtrlBhr : MonoBehaviour
{
    //子弹的飞行速度
    public float bulletSpeed = 100;
    //攻击子弹的预飞行时间
    public float attackBulletPreFlyTime;
    //强袭子弹的预飞行时间
    public float strikeBulletPreFlyTime;
    //发射子弹的预制体
    public GameObject bulletPrefab;
    //子弹生成的父节点
    public Transform bulletContent;
    //子弹击中敌人的爆炸的预制体
    public GameObject bombEffectPrefab;

    private Transform transSelf;
    //攻击或者强袭的动画时常
    private float selfAttckTime;
    //子弹的出生位置和缩放
    private Vector3 bulletBornPos;
    private Vector3 bulletBornScale;
    //子弹的飞行时间
    private float bulletFlyTime;
    //发生战斗前闪烁的时间
    private float preShineTime;
    //反击的动画时长
    private float counterTime;
    //我方的伤害与回血以及对方的城堡的死亡时间
    private int dmgToMe;
    private int attackerHeal;
    /// <summary>
    /// Zero unless DealArmyDeath finds a dead castle among the targets; in that case the end of the
    /// sequence waits this long for the castle's death animation.
    /// </summary>
    private float castleDieTime;
    //主动攻击者的控制器
    private ArmyCtrlBhr self;
    //是否强袭攻击
    private bool angerAttack;
    //攻击后各单位获得的怒气
    private List<AngerReturn> angers;
    //主攻击的敌人
    private CellPos enemyPos;
    //主攻击的敌人控制器
    private ArmyCtrlBhr enemy;
    //要闪烁的所有城格子
    private List<CellPos> shineCells;
    //闪烁的格子到敌方单位相同的方向的伪攻击格子
    private List<CellPos> fakeAttackPosLst;
    //所有被攻击的格子集合
    private List<CellPos> allTargetLst;
    //主攻击的目标列表
    private List<ArmyCtrlBhr> targetLst;
    //主攻击的目标伤害
    private Dictionary<ArmyCtrlBhr, int> targetDic;
    //战斗完成时调用的回调
    private Action<ArmyCtrlBhr> onCompelete;

    private void Awake()
    {
        transSelf = transform;
        self = GetComponent<ArmyCtrlBhr>();

        if(null != bulletPrefab)
        {
            // The prefab's own local position and scale are kept so that each spawned bullet can
            // be set back to them after CreateItem resets its transform.
            bulletBornPos = bulletPrefab.transform.localPosition;
            bulletBornScale = bulletPrefab.transform.localScale;
        }

        targetLst = new List<ArmyCtrlBhr>();
        targetDic = new Dictionary<ArmyCtrlBhr, int>();
        fakeAttackPosLst = new List<CellPos>();
        allTargetLst = new List<CellPos>();
    }

    /// <summary>
    /// tarDic maps each hit cell to the amount applied there, and dmgToMe is the counter damage the
    /// attacker takes. besiegeLst holds neighbouring armies that join the attack.
    /// </summary>
    public void StartAttack(Dictionary<CellPos, int> tarDic, List<AngerReturn> angers, CellPos enemyPos,
        int dmgToMe, List<CellPos> shineCells, bool angerAttack, int attackerHeal,
        List<Army> besiegeLst, Action<ArmyCtrlBhr> onCompelete)
    {
        //设置敌人以及攻击目标
        SetEnemyAndTargets(enemyPos, tarDic);
        //记下战斗数据
        this.angerAttack = angerAttack;
        this.angers = angers;
        this.enemyPos = enemyPos;
        this.dmgToMe = dmgToMe;
        this.shineCells = shineCells;
        this.attackerHeal = attackerHeal;
        this.onCompelete = onCompelete;

        //为另外要闪烁的格子重新设置伪攻击地址
        SetOtherFakeAttackPos();
        //闪烁那些会受到攻击的边界城格子
        PreShineCells(shineCells);
        //播放攻击者的攻击动画
        PlayAttackAnimation(enemyPos, angerAttack);
        //播放主攻击敌人的反击动画
        PlayEnemyCounterAttack();
        //播放相邻城主的攻击动画
        PlayBesiegesAttack(besiegeLst, enemyPos);
        //播放发射子弹
        PlaySelfLaunchBullet(angerAttack);
        //关闭相邻城主的文本
        CloseBesiegesTxt(besiegeLst);
        //播放被攻击目标的受击特效
        PlayTargetsHitEffect(angerAttack, dmgToMe == 0);
        //播放我方的受击特效
        PlaySelfHitEffect();
        //播放所有伤害数字
        PlayAllDamageNumber();
    }

    /// <summary>
    /// 设置敌人以及攻击目标
    /// </summary>
    private void SetEnemyAndTargets(CellPos enemyPos, Dictionary<CellPos, int> tarDic)
    {
        //先清空旧的
        targetLst.Clear();
        targetDic.Clear();
        allTargetLst.Clear();

        // enemy is null when no army is displayed on enemyPos, and PlayEnemyCounterAttack then
        // skips the counterattack.
        enemy = BattleHelper.DisplayMngr.Armys.GetArmy(enemyPos);

        // Keys are copied into a list so they can be indexed. Every cell goes into allTargetLst,
        // but only cells with a displayed army become targets, each paired with its amount from
        // tarDic.
        List<CellPos> tmp = tarDic.Keys.ToList();
        for (int i = 0; i < tmp.Count; i++)
        {
            CellPos cell = tmp[i];
            allTargetLst.Add(cell);
            ArmyCtrlBhr target = BattleHelper.DisplayMngr.Armys.GetArmy(cell);
            if (null != target)
            {
                targetLst.Add(target);
                targetDic.Add(target, tarDic[cell]);
            }
        }
    }

    /// <summary>
    /// 为另外那些要闪烁的格子重新设置伪攻击的格子
    /// 伪攻击格子 = 闪烁格子 - 攻击方向上的偏移
    /// </summary>
    private void SetOtherFakeAttackPos()
    {
        fakeAttackPosLst.Clear();

        if (null == shineCells)
        {
            return;
        }

        // The attack direction is the hex line from the attacker to the enemy; when the two are
        // not on one line (hltNone), no fake positions are produced.
        HexLineType hlt = HexHelper.GetRelation(self.Pos, enemyPos);

        if(hlt != HexLineType.hltNone)
        {
            for (int i = 0; i < shineCells.Count; i++)
            {
                CellPos item = shineCells[i];
                if (enemyPos != shineCells[i])
                {
                    CellPos calcPos;
                    // Each shine cell other than the enemy's is shifted back by the offset row
                    // that HexDefine.go holds for this direction, where the row index is the
                    // direction value minus one.
                    calcPos.x = item.x - HexDefine.go[(int)(hlt) - 1, 0];
                    calcPos.y = item.y - HexDefine.go[(int)(hlt) - 1, 1];
                    fakeAttackPosLst.Add(calcPos);
                }
            }
        }
    }

    /// <summary>
    /// 闪烁那些会受到攻击的边界城格子
    /// </summary>
    private void PreShineCells(List<CellPos> shineCells)
    {
        // preShineTime is 0.6 seconds only when there are cells to flash; otherwise it is zero, so
        // every later step starts without this delay.
        preShineTime = ((null != shineCells) && shineCells.Count > 0) ? 0.6f : 0;
        if(preShineTime == 0.6f)
        {
            StartCoroutine(_PreShineCells(shineCells));
        }
    }

    /// <summary>
    /// 闪烁那些会受到攻击的边界城格子
    /// </summary>
    private IEnumerator _PreShineCells(List<CellPos> cellLst)
    {
        for (int i = 0; i < cellLst.Count; i++)
        {
            // Highlights stay on for preShineTime and are then cleared through the grid, so the
            // attack animation starts as the red flash ends.
            HexCellBhr cell = BattleHelper.DisplayMngr.Grid.GetCell(cellLst[i]);
            cell.SetHighlight(Color.red, true, true);
        }

        yield return new WaitForSeconds(preShineTime);

        for (int i = 0; i < cellLst.Count; i++)
        {
            BattleHelper.DisplayMngr.Grid.SetCellHighlight(cellLst[i], Color.red, false);
        }
    }

    /// <summary>
    /// 播放攻击的动画
    /// </summary>
    public void PlayAttackAnimation(CellPos enemyPos, bool angerAttack)
    {
        Vector3 dir = HexMetrics.GetWorldPosByCoord(enemyPos) - HexMetrics.GetWorldPosByCoord(self.Pos);
        // Turns the attacker toward the enemy's world position and picks the strike or attack
        // duration; the bullet, hit and damage steps all read selfAttckTime.
        self.LocalEulerAngels = Quaternion.LookRotation(dir).eulerAngles;
        selfAttckTime = angerAttack ? self.AnimPlayer.StrikeTime : self.AnimPlayer.AttackTime;
        StartCoroutine(_PlayAttackAnimation(angerAttack, preShineTime));
    }

    /// <summary>
    /// 播放相邻城主的攻击动画
    /// </summary>
    private void PlayBesiegesAttack(List<Army> besiegeLst, CellPos enemyPos)
    {
        if(null == besiegeLst || besiegeLst.Count == 0)
        {
            return;
        }

        for (int i = 0; i < besiegeLst.Count; i++)
        {
            // Each neighbour is looked up by its data position, turned toward the enemy and
            // animated through its own AttackCtrl after the same preShineTime, so its attack
            // starts together with the attacker's.
            var grp = BattleHelper.DisplayMngr.Armys.GetArmy(besiegeLst[i].CurPos);
            if (null != grp)
            {
                //通过与敌方的朝向角度来决定自己的朝向角度
                Vector3 dir = HexMetrics.GetWorldPosByCoord(enemyPos) - HexMetrics.GetWorldPosByCoord(grp.Pos);
                grp.LocalEulerAngels = Quaternion.LookRotation(dir).eulerAngles;
                grp.AttackCtrl.PlayBesiegeAttackAnimation(preShineTime);
            }

        }
    }

    /// <summary>
    /// 播放相邻城主的攻击动画
    /// </summary>
    public void PlayBesiegeAttackAnimation(float waitTime)
    {
        StartCoroutine(_PlayBesiegeAttackAnimation(waitTime));
    }

    /// <summary>
    /// 在敌方格子上播放烟雾弹特效
    /// </summary>
    private IEnumerator PlayBesiegeSmokeBomb(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        BattleHelper.DisplayMngr.Grid.ShowSmokeBombEffect(enemyPos);
    }

    /// <summary>
    /// 播放相邻城主的攻击动画
    /// </summary>
    private IEnumerator _PlayBesiegeAttackAnimation(float waitTime)
    {
        // Runs the plain attack as a nested coroutine, so the besiege text appears only after the
        // wait and the attack trigger.
        yield return _PlayAttackAnimation(false, waitTime);
        self.Blood.ShowBesiegeTxt(true);
    }

    /// <summary>
    /// 关闭相邻城主的文本
    /// </summary>
    private void CloseBesiegesTxt(List<Army> besiegeLst)
    {
        if(null == besiegeLst || besiegeLst.Count == 0)
        {
            return;
        }

        // The besiege text is hidden when the main bullet lands, which is preShineTime plus the
        // attack animation plus the remaining flight time.
        float waitTime = preShineTime + selfAttckTime + bulletFlyTime;
        StartCoroutine(_CloseBesiegesTxt(besiegeLst, waitTime));
    }

    /// <summary>
    /// 关闭相邻城主的文本
    /// </summary>
    private IEnumerator _CloseBesiegesTxt(List<Army> besiegeLst, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        for (int i = 0; i < besiegeLst.Count; i++)
        {
            var grp = BattleHelper.DisplayMngr.Armys.GetArmy(besiegeLst[i].CurPos);
            if (null != grp)
            {
                grp.Blood.ShowBesiegeTxt(false);
            }
        }
    }

    /// <summary>
    /// 播放攻击的动画
    /// </summary>
    private IEnumerator _PlayAttackAnimation(bool angerAttack, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        // A strike hands the fake attack cells to the animation player; a normal attack needs no
        // cells.
        if (angerAttack)
        {
            self.AnimPlayer.DoStrike(fakeAttackPosLst);
        }
        else
        {
            self.AnimPlayer.DoAttack();
        }
    }

    /// <summary>
    /// 播放主攻击敌人的反击动画
    /// </summary>
    private void PlayEnemyCounterAttack()
    {
        if (null == enemy)
        {
            return;
        }

        // A counterattack happens only when the attacker takes damage. counterTime is the enemy's
        // attack duration or zero, and PlaySelfHitEffect waits on it.
        counterTime = dmgToMe > 0 ? enemy.AnimPlayer.AttackTime : 0;
        if (dmgToMe > 0)
        {
            StartCoroutine(_PlayEnemyCounterAttack(preShineTime));
        }
    }

    /// <summary>
    /// 播放主攻击敌人的反击动画
    /// </summary>
    private IEnumerator _PlayEnemyCounterAttack(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        // The enemy turns to face the attacker and starts its attack at the same moment as the
        // attacker's own animation.
        Vector3 dir = HexMetrics.GetWorldPosByCoord(self.Pos) - HexMetrics.GetWorldPosByCoord(enemyPos);
        enemy.LocalEulerAngels = Quaternion.LookRotation(dir).eulerAngles;
        enemy.AnimPlayer.DoAttack();
    }

    /// <summary>
    /// 播放发射子弹
    /// </summary>
    private void PlaySelfLaunchBullet(bool angerAttack)
    {
        Vector3 srcPos = HexMetrics.GetWorldPosByCoord(self.Pos);
        Vector3 dstPos = HexMetrics.GetWorldPosByCoord(enemyPos);
        // Flight time is the straight-line distance over bulletSpeed. It is zero without a bullet
        // prefab, and then no bullet is launched.
        bulletFlyTime = (null != bulletPrefab) ? Vector3.Distance(srcPos, dstPos) / bulletSpeed : 0;

        if(bulletFlyTime > 0)
        {
            float preFlyTime = angerAttack ? strikeBulletPreFlyTime : attackBulletPreFlyTime;
            // The bullet leaves preFlyTime before the animation ends, so only the remainder counts
            // afterwards. With preShineTime 0.6, attack time 1.0, distance 50, speed 100 and
            // preFlyTime 0.2, bulletFlyTime is 0.3 and launch waits 1.4, so the bullet lands at
            // 1.9 = 0.6 + 1.0 + 0.3.
            bulletFlyTime -= preFlyTime;
            float waitTime = preShineTime + selfAttckTime - preFlyTime;
            StartCoroutine(this._PlaySelfLaunchBullet(waitTime, enemyPos));
            // Units other than the ballista also fire one extra bullet at each shine cell besides
            // the enemy's; a ballista fires only at the enemy.
            if (self.Id != CArmyID.aidBallista && null != shineCells)
            {
                for (int i = 0; i < shineCells.Count; i++)
                {
                    CellPos item = shineCells[i];
                    if (item != enemyPos)
                    {
                        StartCoroutine(this._PlaySelfLaunchBullet(waitTime, item));
                    }
                }
            }
        }
    }

    /// <summary>
    /// 播放发射子弹
    /// </summary>
    private IEnumerator _PlaySelfLaunchBullet(float waitTime, CellPos targetPos)
    {
        yield return new WaitForSeconds(waitTime);

        float time = 0;
        GameObject go = CreateItem(bulletPrefab, bulletContent);
        // CreateItem resets the transform, so the prefab's stored local position and scale are
        // applied again here.
        go.transform.localPosition = bulletBornPos;
        go.transform.localScale = bulletBornScale;

        BulletCtrlBhr ctrl = go.GetComponent<BulletCtrlBhr>();
        if (null != ctrl)
        {
            Vector3 srcPos = HexMetrics.GetWorldPosByCoord(self.Pos);
            Vector3 dstPos = HexMetrics.GetWorldPosByCoord(targetPos);

            // Non-tower units fly the bullet level at the spawn height; towers keep the cells' own
            // heights at both ends.
            if(self.Data.ArmyInfo.army_type != (int)eArmyType.atTower)
            {
                srcPos.y = bulletBornPos.y;
                dstPos.y = bulletBornPos.y;
            }

            time = ctrl.SetData(srcPos, dstPos, bulletSpeed);
        }

        // time stays zero when the bullet has no BulletCtrlBhr, and the explosion then spawns at
        // once.
        yield return new WaitForSeconds(time);

        if (null != bombEffectPrefab)
        {
            GameObject go1 = CreateItem(bombEffectPrefab, bulletContent);
            if (null != go1)
            {
                // The explosion is placed at the target cell's world position.
                go1.transform.position = HexMetrics.GetWorldPosByCoord(targetPos);
            }
        }
    }

    /// <summary>
    /// 播放被攻击目标的受击特效
    /// </summary>
    private void PlayTargetsHitEffect(bool angerAttack, bool playAnim)
    {
        // Hits land one frame after the main bullet arrives, measured on the same timeline as the
        // bullet launch.
        float waitTime = preShineTime + selfAttckTime + bulletFlyTime + Time.deltaTime;
        StartCoroutine(_PlayTargetsHitEffect(waitTime, angerAttack, playAnim));
    }

    /// <summary>
    /// 播放被攻击目标的受击特效
    /// </summary>
    private IEnumerator _PlayTargetsHitEffect(float waitTime, bool angerAttack, bool playAnim)
    {
        yield return new WaitForSeconds(waitTime);

        for (int i = 0; i < targetLst.Count; i++)
        {
            targetLst[i].AnimPlayer.PlayHitEffect();
            if(playAnim)
            {
                targetLst[i].AnimPlayer.DoHit();
            }
            //强袭时，如果目标的逻辑位置已经改变，才产生目标的击退效果
            if (self.Data.ArmyInfo.army_type == (int)eArmyType.atSuppress && angerAttack && null != targetLst[i].Data &&
                (targetLst[i].Pos != targetLst[i].Data.CurPos))
            {
                targetLst[i].MoveCtrl.BeatBack();
            }
        }

    }

    /// <summary>
    /// 播放受到攻击方的受击特效
    /// </summary>
    private void PlaySelfHitEffect()
    {
        if(dmgToMe == 0)
        {
            return;
        }

        // The attacker's hit effect follows the enemy's counterattack rather than the bullet:
        // preShineTime plus counterTime plus one frame.
        float waitTime = preShineTime + counterTime + Time.deltaTime;
        StartCoroutine(_PlaySelfHitEffect(waitTime));
    }

    /// <summary>
    /// 播放受到攻击方的受击特效
    /// </summary>
    private IEnumerator _PlaySelfHitEffect(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        self.AnimPlayer.PlayHitEffect();
    }

    /// <summary>
    /// 播放所有受击方的扣血数字
    /// </summary>
    private void PlayAllDamageNumber()
    {
        // Two frames after the bullet lands, and so one frame after the hit effects, damage is
        // applied once the hits have been shown.
        float waitTime = preShineTime + selfAttckTime + bulletFlyTime + Time.deltaTime * 2;
        StartCoroutine(_PlayAllDamageNumber(waitTime));
    }

    /// <summary>
    /// 播放所有受击方的扣血数字
    /// </summary>
    private IEnumerator _PlayAllDamageNumber(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        //顺序不能变，先结算目标的伤害，再增加怒气
        TargetsReceiveDamage();
        DealAngers();
        //顺序不能变，必须先结算攻击方的伤害，再处理所有单位的死亡
        SelfReceiveDamage();
        DealArmyDeath();

        // castleDieTime was set by DealArmyDeath just above, so the completion waits only when a
        // castle died.
        yield return new WaitForSeconds(castleDieTime);

        AttackOrderPlayEnd();
    }

    /// <summary>
    /// 所有受击方接受伤害或者治疗
    /// </summary>
    private void TargetsReceiveDamage()
    {
        for (int i = 0; i < targetLst.Count; i++)
        {
            targetLst[i].ReceiveDamage(targetDic[targetLst[i]]);
        }
    }

    /// <summary>
    /// 为各单位增加怒气
    /// </summary>
    private void DealAngers()
    {
        if(null == angers || angers.Count == 0)
        {
            return;
        }

        for (int i = 0; i < angers.Count; i++)
        {
            // Each anger entry names an army position; entries with no displayed army there are
            // skipped.
            var target = BattleHelper.DisplayMngr.Armys.GetArmy(angers[i].army);
            if(null != target)
            {
                target.Energy.AddEnergy(angers[i].addAnger);
            }
        }
    }

    /// <summary>
    /// 攻击方自己接受到伤害或者治疗，强袭时清空能量
    /// </summary>
    private void SelfReceiveDamage()
    {
        if(dmgToMe > 0)
        {
            self.ReceiveDamage(dmgToMe);
        }

        if(attackerHeal > 0)
        {
            // Healing is passed as negative damage. Damage and healing are applied as separate
            // calls when both are present.
            self.ReceiveDamage(-attackerHeal);
        }

        if(angerAttack)
        {
            self.Energy.ResetEnergy();
        }
        self.RefreshFreezing();
    }

    /// <summary>
    /// 所有受击方单位死亡触发死亡动作
    /// </summary>
    private void DealArmyDeath()
    {
        castleDieTime = 0;

        for (int i = 0; i < targetLst.Count; i++)
        {
            if(targetLst[i].Blood.IsDie())
            {
                if(targetLst[i].Id == CArmyID.aidCastle)
                {
                    // If several castles die, the last one in targetLst sets the wait.
                    castleDieTime = targetLst[i].AnimPlayer.DieTime;
                }
                targetLst[i].AnimPlayer.DoDie(null);
            }
        }

        if(self.Blood.IsDie())
        {
            // A dead attacker also hands the completion callback to its death animation.
            self.AnimPlayer.DoDie(onCompelete);
        }
    }

    /// <summary>
    /// 整个战斗顺序播放完成
    /// </summary>
    private void AttackOrderPlayEnd()
    {
        //战斗完成之后要将预警时间置为零
        preShineTime = 0;

        // The player's vision is refreshed once the whole sequence has played.
        BattleHelper.DataMngr.LordMngr.GetLordPlayer().VisionMngr.VisionChanged();

        if (null != onCompelete)
        {
            onCompelete(self);
        }
    }

    /// <summary>
    /// 创建一个实体
    /// </summary>
    private GameObject CreateItem(GameObject itemPrefab, Transform parent)
    {
        GameObject go = UnityEngine.Object.Instantiate(itemPrefab);
        go.SetActive(true);
        // SetParent keeps the world position, which is why local position, scale and rotation are
        // reset afterwards.
        go.transform.SetParent(parent);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.transform.localEulerAngles = Vector3.zero;
        return go;
    }
}
