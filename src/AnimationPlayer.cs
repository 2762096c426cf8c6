/*
 * Plays a battle unit's actions by writing a number to the Animator's "state" integer and running
 * timed coroutines around it. Attack, strike and hit each schedule a later return to Stand, and
 * their effect objects are switched on after a delay and off once the longest child particle
 * system has finished. Death sets a flag that blocks pending Stand switches, removes the unit from
 * the display's army list at once, and after the death time kills it and invokes the caller's
 * callback. Awake must cache the sibling ArmyCtrlBhr before DoDie or DoStrike use it.
 */
using System;
using System.Collections.Generic;
using HOT.Config;
using HOT.Battle;
using System.Collections;
using HexCore;
using UnityEngine;

public class AnimationPlayer : MonoBehaviour 
{
    public Animator Animator;
    public GameObject AttackEffect;
    public GameObject StrikeEffect;
    public GameObject HitEffect;
    public GameObject DieEffect;
    public GameObject KillEffect;
    public float AttackTargetTime;
    public float AttackTime;
    public float StrikeTime;
    public float HitTime;
    public float DieTime;
    public float AttackEffectDelayTime;
    public float StrikeEffectDelayTime;
    public float HitEffectDelayTime;
    public float DieEffectDelayTime;

    /// <summary>
    /// Values written to the Animator's "state" integer parameter by the Do methods.
    /// </summary>
    private const int Idle = 0;
    private const int Stand = 1;
    private const int Attack = 2;
    private const int Defence = 3;
    private const int Die = 4;
    private const int Hit = 5;
    private const int Move = 6;
    private const int Strike = 7;
    ArmyCtrlBhr army;
    /// <summary>
    /// Set by DoDie and not cleared anywhere in this class, so once dying no pending _DoStand
    /// coroutine can leave the Die state.
    /// </summary>
    bool dying;

    void Awake()
    {
        army = GetComponent<ArmyCtrlBhr>();
    }

    public void DoStand(float delayTime)
    {
        StartCoroutine(_DoStand(delayTime));
    }

    public void DoAttack()
    {
        Animator.SetInteger("state", Attack);
        // The effect coroutine below runs on its own timer, so the return to Stand and the effect
        // switching off can finish in either order.
        DoStand(AttackTime);
        if (null != AttackEffect)
        {
            StartCoroutine(PlayAttackEffect());
        }
    }
    
    public void DoDefence()
    {
        Animator.SetInteger("state", Defence);
    }

    public void DoDie(Action<ArmyCtrlBhr> OnPlayEnd)
    {
        Animator.SetInteger("state", Die);
        // Set before any coroutine resumes, so Stand timers still running from an earlier attack
        // or hit see it and leave Die in place.
        dying = true;
        BattleHelper.DisplayMngr.Armys.RemoveArmy(army);
        StartCoroutine(PlayDieEffect(OnPlayEnd));
        // Red-camp units get a died-panel entry keyed by their Id; any other camp shows KillEffect
        // instead, if one is assigned.
        if (army.Camp == LordDCamp.Red)
        {
            BattleHelper.DisplayMngr.Armys.armyDiedPanel.CreateDiedEffect(army.Id);
        }
        else if (null != KillEffect)
        {
            KillEffect.SetActive(true);
        }
    }

    public void DoHit()
    {
        Animator.SetInteger("state", Hit);
        // Does not show HitEffect; that is started separately through PlayHitEffect.
        DoStand(HitTime);
    }

    public void PlayHitEffect()
    {
        if (null != HitEffect)
        {
            StartCoroutine(_PlayHitEffect());
        }
    }

    public void DoIdle()
    {
        Animator.SetInteger("state", Idle);
    }

    public void DoMove()
    {
        Animator.SetInteger("state", Move);
    }

    public void DoStrike(List<CellPos> fakeAttackPosLst)
    {
        Animator.SetInteger("state", Strike);
        DoStand(StrikeTime);
        if (null != StrikeEffect)
        {
            StartCoroutine(PlayStrikeEffect(fakeAttackPosLst));
        }
    }

    IEnumerator PlayAttackEffect()
    {
        yield return new WaitForSeconds(AttackEffectDelayTime);
        // Checked again after the wait because a destroyed Unity object compares equal to null.
        if (null != AttackEffect)
        {
            AttackEffect.SetActive(true);
        }

        // Read after activation, since GetComponentsInChildren skips inactive objects by default
        // and would find no systems and return 0.
        yield return new WaitForSeconds(GetParticleTime(AttackEffect));
        if (null != AttackEffect)
        {
            AttackEffect.SetActive(false);
        }
    }

    IEnumerator PlayStrikeEffect(List<CellPos> fakeAttackPosLst)
    {
        List<GameObject> otherEffectLst = new List<GameObject>();
        yield return new WaitForSeconds(StrikeEffectDelayTime);
        if (null != StrikeEffect)
        {
            StrikeEffect.SetActive(true);
            // One extra copy per cell, parented under the army's MainTrans but placed at that
            // cell's world position with the original's local rotation.
            for(int i = 0; i < fakeAttackPosLst.Count; i++)
            {
                GameObject item = GameObjectUtil.CreateItem(StrikeEffect, army.MainTrans);
                item.transform.localEulerAngles = StrikeEffect.transform.localEulerAngles;
                item.transform.position = HexMetrics.GetWorldPosByCoord(fakeAttackPosLst[i]);
                otherEffectLst.Add(item);
            }
        }

        yield return new WaitForSeconds(GetParticleTime(StrikeEffect));
        if (null != StrikeEffect)
        {
            StrikeEffect.SetActive(false);
            for(int i = otherEffectLst.Count - 1; i >= 0; i--)
            {
                Destroy(otherEffectLst[i]);
            }
        }
    }

    IEnumerator _PlayHitEffect()
    {
        yield return new WaitForSeconds(HitEffectDelayTime);
        if (null != HitEffect)
        {
            HitEffect.SetActive(true);
        }

        yield return new WaitForSeconds(GetParticleTime(HitEffect));
        if (null != HitEffect)
        {
            HitEffect.SetActive(false);
        }
    }

    IEnumerator PlayDieEffect(Action<ArmyCtrlBhr> OnPlayEnd)
    {
        yield return new WaitForSeconds(DieEffectDelayTime);
        if (null != DieEffect)
        {
            DieEffect.SetActive(true);
        }

        // DieTime counts from when the die effect appears, so the total wait is DieEffectDelayTime
        // plus DieTime, e.g. 0.3 + 1.2 = 1.5 seconds before KillArmy and the callback.
        yield return new WaitForSeconds(DieTime);
        if (BattleHelper.DisplayMngr != null)
        {
            BattleHelper.DisplayMngr.Armys.KillArmy(army, true);
        }
        
        if (null != OnPlayEnd)
        {
            OnPlayEnd(army);
        }
    }

    /// <summary>
    /// Calls that overlap are not cancelled; whichever coroutine finishes last sets Stand, even
    /// over a newer state, but never over Die.
    /// </summary>
    IEnumerator _DoStand(float time)
    {
        yield return new WaitForSeconds(time);
        if (!dying)
        {
            Animator.SetInteger("state", Stand);
        }
    }

    /// <summary>
    /// Takes the largest duration plus constant start lifetime among the child particle systems,
    /// e.g. systems of 1 + 0.5 and 2 + 0.2 seconds give 2.2. A null object or one with no active
    /// systems gives 0, so the effect is switched off almost at once.
    /// </summary>
    float GetParticleTime(GameObject particleOb)
    {
        float maxDuration = 0;
        if (null != particleOb)
        {
            ParticleSystem[] psLst = particleOb.GetComponentsInChildren<ParticleSystem>();
            if (null != psLst)
            {
                foreach (ParticleSystem ps in psLst)
                {
                    float duration = ps.main.duration + ps.main.startLifetime.constant;
                    if (duration > maxDuration)
                    {
                        maxDuration = duration;
                    }
                }
            }
        }

        return maxDuration;
    }
}
