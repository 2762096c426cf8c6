/*
 * Scene component for one cell that stores its coordinate and terrain and forwards each visual
 * change, such as highlight, forbid mark, shield, smoke, sword and vision, to its linked
 * HexCellCtrlBhr. The showEdge flag is read by HexEdge to decide where walls go.
 */
using System;
using UnityEngine;

namespace HexCore
{
    public class HexCellBhr : MonoBehaviour
    {
        public CellPos index;//格子2D坐标
        HexCellType type;
        public HexCellCtrlBhr uiCtrlBhr;
        private Transform transSelf;
        public bool showEdge;
        public bool showVision;

        private void Awake()
        {
            // Caches the transform in Awake, so Position works only after Awake has run.
            transSelf = transform;
        }

        public Vector3 Position
        {
            get { return transSelf.localPosition; }
        }

        public HexCellType Type
        {
            get { return type; }
            // Setting the type also swaps the terrain sprite, so uiCtrlBhr has to be assigned
            // before the first assignment or this throws.
            set
            {
                type = value;
                uiCtrlBhr.SetTerrain(type);
            }
        }

        public void SetHighlight(Color c, bool show, bool flash = false)
        {
            uiCtrlBhr.SetHightlight(c, show, flash);
        }

        public void SetForbidShow(bool show)
        {
            uiCtrlBhr.SetForbidShow(show);
        }

        public void ShowShieldEffect(bool show)
        {
            uiCtrlBhr.ShowShieldEffect(show);
        }

        public void ShowBrokenShield(bool show)
        {
            uiCtrlBhr.ShowBrokenShield(show);
        }

        public void ShowSmokeBombEffect()
        {
            uiCtrlBhr.ShowSmokeBombEffect();
        }

        public void ShowDoubleSwordEffect(bool show)
        {
            uiCtrlBhr.ShowDoubleSwordEffect(show);
        }

        public void SetVision(bool show)
        {
            showVision = show;
            uiCtrlBhr.SetVision(show);
        }

        /// <summary>
        /// The control is a separate object that is destroyed on its own here, so a cell leaves no
        /// stray UI behind.
        /// </summary>
        public void Destroy()
        {
            Destroy(uiCtrlBhr.gameObject);
            Destroy(gameObject);
        }
    }
}
