/*
 * Clickable image that opens a Launcher and passes on its result. A click, when a launcher is set,
 * activates it, points its onSelectTargets at this switch, fires onAttackBegin and hides the
 * image. When the launcher reports targets, the switch forwards them with the army position from
 * SetData and deactivates the launcher. LateUpdate keeps the parent RectTransform at the
 * launcher's world position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using HexCore;

public class LauncherSwitch : MonoBehaviour
{
    private CellPos armyPos;

    private Launcher launcher;

    private Image switchImg;

    private RectTransform parentRt;

    private Action onAttackBegin;

    private Action<CellPos, List<CellPos>> onSelectTargets;

    private void Awake()
    {
        switchImg = GetComponent<Image>();
        parentRt = transform.parent.rectTransform();
        // The click listener is added once in Awake; SetData can later change the launcher and
        // callbacks without re-registering.
        ClickTriggerListener.Get(gameObject).onPointerClick.AddListener(ShowLauncher);
    }

    public void SetData(CellPos armyPos, Launcher launcher, Action onAttackBegin, Action<CellPos, List<CellPos>> onSelectTargets)
    {
        this.armyPos = armyPos;
        this.launcher = launcher;
        this.onAttackBegin = onAttackBegin;
        this.onSelectTargets = onSelectTargets;
    }

    public void Show()
    {
        switchImg.enabled = true;
    }

    public void Close()
    {
        switchImg.enabled = false;
    }

    private void ShowLauncher(UnityEngine.EventSystems.PointerEventData data)
    {
        if (null != launcher)
        {
            launcher.gameObject.SetActive(true);
            // Assignment replaces any earlier subscriber, so only this switch receives the
            // launcher's result.
            launcher.onSelectTargets = OnSelectTargets;
            onAttackBegin?.Invoke();
            Close();
        }
    }

    private void OnSelectTargets(List<CellPos> targets)
    {
        onSelectTargets?.Invoke(armyPos, targets);

        if (null != launcher)
        {
            // Deactivating runs the launcher's OnDisable, which turns map dragging back on and
            // clears the cell outline.
            launcher.gameObject.SetActive(false);
        }
    }

    private void LateUpdate()
    {
        if (null != launcher && parentRt.position != launcher.transform.position)
        {
            parentRt.position = launcher.transform.position;
        }
    }
}
