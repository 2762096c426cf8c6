/*
 * UI side of a cell: picks the terrain sprite and terrain effects for a type, toggles overlay
 * images and effect objects, and turns clicks and drags on the terrain image into calls to
 * HexTouch. SetData must supply the cell coordinate first, because clicks report whatever index is
 * stored, which is (0,0) by default. Awake needs imgTerrain to carry a PolygonClick component, or
 * the click hookup fails.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace HexCore
{
    /// <summary>
    /// hex cell ctrl
    /// </summary>
    public class HexCellCtrlBhr : MonoBehaviour
    {
        public Sprite[] texTerrains;
        public Image imgTerrain;
        public Image imgHighlight;
        public Image imgForbid;
        public Image imgVisionMask;
        public GameObject swampEffectOb;
        public GameObject forestEffectOb;
        public GameObject mountainEffectOb;
        public GameObject shieldEffectOb;
        public GameObject brokenShieldEffectOb;
        public GameObject smokeBombEffectOb;
        public GameObject doubleSwordEffectOb;
        public GameObject hexEdgeLine;

        public TextMesh posTxt;

        CellPos index;

        private void Awake()
        {
            // Drags are forwarded raw through HexTouch.onDragCell, and the null-conditional call
            // skips this when no handler is attached.
            ClickTriggerListener.Get(imgTerrain.gameObject).onDrag.AddListener(OnDrag);

            PolygonClick polygonClick = imgTerrain.GetComponent<PolygonClick>();
            polygonClick.onPointerClick += (data) =>
            {
                OnClick(data);
            };
        }

        public void SetData(CellPos index)
        {
            this.index = index;
        }

        public void ShowPosText()
        {
            posTxt.gameObject.SetActive(true);
            posTxt.text = string.Format("{0},{1}", index.x, index.y);
        }

        public void SetTerrain(HexCellType hct)
        {
            // Sprites are indexed from enum value minus one, so value 1 uses texTerrains[0]. A
            // value of 0 or one past the array keeps the current sprite.
            int i = (int)hct - 1;
            if (i >= 0 && i < texTerrains.Length)
            {
                imgTerrain.sprite = texTerrains[i];
            }
            // These three toggles run even when the sprite was skipped, so switching away from
            // swamp, forest or mountain always hides the old effect.
            swampEffectOb.SetActive(hct == HexCellType.hctSwamp);
            forestEffectOb.SetActive(hct == HexCellType.hctForest);
            mountainEffectOb.SetActive(hct == HexCellType.hctMountain);
        }

        public void SetHightlight(Color c, bool show, bool flash = false)
        {
            imgHighlight.color = c;
            imgHighlight.gameObject.SetActive(show);

            // Flashing only applies when the highlight image has an ImageFlash; otherwise the
            // highlight is shown without flashing.
            ImageFlash imgFlash = imgHighlight.GetComponent<ImageFlash>();
            if (null != imgFlash)
            {
                imgFlash.enabled = flash;
            }
        }

        public void SetForbidShow(bool show)
        {
            imgForbid.gameObject.SetActive(show);
        }

        public void ShowShieldEffect(bool show)
        {
            shieldEffectOb.SetActive(show);
        }

        public void ShowBrokenShield(bool show)
        {
            brokenShieldEffectOb.SetActive(show);
        }

        public void ShowSmokeBombEffect()
        {
            StartCoroutine(_ShowSmokeBombEffect());
        }

        /// <summary>
        /// Turning the effect off and back on after end of frame restarts it even if it was still
        /// active from an earlier call.
        /// </summary>
        IEnumerator _ShowSmokeBombEffect()
        {
            smokeBombEffectOb.SetActive(false);
            yield return new WaitForEndOfFrame();
            smokeBombEffectOb.SetActive(true);
        }

        public void ShowDoubleSwordEffect(bool show)
        {
            doubleSwordEffectOb.SetActive(show);
        }

        public void ShowEdgeLine(bool show)
        {
            hexEdgeLine.SetActive(show);
        }

        public void SetVision(bool show)
        {
            // The mask is a cover, so visible cells hide it and unseen cells show it.
            imgVisionMask.gameObject.SetActive(!show);
        }

        void OnClick(PointerEventData eventData)
        {
            HexTouch.Instance.OnClick(index, ClickSensity.csGrid);
        }

        void OnDrag(PointerEventData eventData)
        {
            HexTouch.Instance.onDragCell?.Invoke(eventData);
        }
    }
}
