/*
 * Right-hand tool panel of the map editor. It fills a scrollable list with one DlgChoiceItem per
 * terrain and army from ConfigMgr, plus a single birth point entry. It also tracks three pieces of
 * state the editor reads on each cell click: which kind of item is chosen (Choicety), which
 * operation is active (Opty), and the chosen ID (CurChoiceID). The toggles switch which kind of
 * item is listed, and the erase and drag buttons set the operation. Clicking an item switches the
 * operation to add and highlights that item.
 */
using HexCore;
using HOT.Data;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using HOT.Config;
namespace HOT.UI
{
    public class DlgRightPanel : MonoBehaviour
    {
        public Toggle tgCell;
        public Toggle tgForce;
        public Toggle tgBirth;
        public Button btnItem;
        public Transform tfContent;
        public Button btnErase;
        public Button btnDrag;

        /// <summary>
        /// Kind of item listed and placed: terrain cells, armies or birth points. Only items of
        /// this kind are kept active in the list.
        /// </summary>
        public ChoiceType Choicety { get; private set; }
        /// <summary>
        /// Current operation. Drag makes the editor ignore cell clicks, erase removes, and add
        /// places CurChoiceID.
        /// </summary>
        public OpType Opty { get; private set; }

        /// <summary>
        /// Terrain or army ID placed in add mode. It is cast to a cell type for terrain, and birth
        /// points ignore it.
        /// </summary>
        public int CurChoiceID { get; private set; }


        // Use this for initialization
        void Start()
        {
            tgCell.onValueChanged.AddListener(OnTgCellClick);
            tgForce.onValueChanged.AddListener(OnTgForceClick);
            tgBirth.onValueChanged.AddListener(OnTgBirthClick);
            btnErase.onClick.AddListener(OnBtnEraseClick);
            btnDrag.onClick.AddListener(OnBtnDragClick);
            // Items must exist before SetChoiceType, because switching the type only shows or
            // hides items already in tfContent.
            LoadChoice();
            SetChoiceType(ChoiceType.ctCell);
            // The panel starts in drag mode, so cell clicks do nothing until an item or the erase
            // button is picked.
            SetCurOpType(OpType.otDrag);
            this.CurChoiceID = 1;
        }

        // Update is called once per frame
        void Update()
        {
        }

        /// <summary>
        /// 加载可选的选项
        /// </summary>
        private void LoadChoice()
        {
            // Old items are removed first, so the list is not doubled if it is loaded again.
            ClearAllChoice();
            Dictionary<int, TerrainInfo> tInfos = ConfigMgr.Instance.GetTerrainInfos();
            foreach (var kvp in tInfos)
            {
                AddChoice(ChoiceType.ctCell, kvp.Value.terrian_id, kvp.Value.name);
            }
            Dictionary<int, ArmyInfo> aInfos = ConfigMgr.Instance.GetArmyInfos();
            foreach (var kvp in aInfos)
            {
                AddChoice(ChoiceType.ctForce, kvp.Value.army_id, kvp.Value.army_name);
            }
            // Birth points have a single entry with ID 0; placing one does not use its ID.
            AddChoice(ChoiceType.ctBirth, 0, "出生点");
        }

        private void AddChoice(ChoiceType ctype, int choiceid, string cname)
        {
            // Each entry is a copy of the btnItem template, activated and reset to zero position,
            // unit scale and no rotation under tfContent.
            GameObject gobj = GameObject.Instantiate(btnItem.gameObject);
            gobj.SetActive(true);
            gobj.transform.SetParent(tfContent);
            gobj.transform.localPosition = Vector3.zero;
            gobj.transform.localScale = Vector3.one;
            gobj.transform.localEulerAngles = Vector3.zero;
            DlgChoiceItem dci = gobj.GetComponent<DlgChoiceItem>();
            if (dci != null)
            {
                dci.ChoiceType = ctype;
                dci.ChoiceID = choiceid;
                dci.ChoiceTitle = cname;
                // Every item reports to the same handler, which learns the kind and ID from the
                // callback's arguments.
                dci.OnChooseItem = OnChoiceClick;
            }
        }

        private void ClearAllChoice()
        {
            // Goes from the last child to the first, so the indices still to be visited are never
            // shifted by earlier removals.
            for (int i = tfContent.childCount - 1; i > -1; i--)
            {
                GameObject.Destroy(tfContent.GetChild(i).gameObject);
            }
        }

        private void SetChoiceType(ChoiceType ct)
        {
            // Re-selecting the current kind does nothing, so toggle events for the kind already
            // shown do not rescan the list.
            if (ct != this.Choicety)
            {
                this.Choicety = ct;
                SwitchChoiceItems(ct);
            }
        }

        private void SwitchChoiceItems(ChoiceType ct)
        {
            Transform tfChild;
            DlgChoiceItem dci;
            for (int i = 0; i < tfContent.childCount; i++)
            {
                tfChild = tfContent.GetChild(i);
                if (tfChild == null)
                    continue;
                dci = tfChild.GetComponent<DlgChoiceItem>();
                if (dci == null)
                    continue;
                // Shows items of the chosen kind and hides all others.
                dci.gameObject.SetActive(dci.ChoiceType == ct);
            }
        }

        /// <summary>
        /// The toggle's new value is ignored; any change to this toggle, on or off, selects terrain
        /// cells.
        /// </summary>
        public void OnTgCellClick(bool val)
        {
            SetChoiceType(ChoiceType.ctCell);
        }

        public void OnTgForceClick(bool val)
        {
            SetChoiceType(ChoiceType.ctForce);
        }

        public void OnTgBirthClick(bool val)
        {
            SetChoiceType(ChoiceType.ctBirth);
        }

        public void OnBtnEraseClick()
        {
            SetCurOpType(OpType.oterase);
        }

        public void OnBtnDragClick()
        {
            SetCurOpType(OpType.otDrag);
        }

        /// <summary>
        /// Switching the kind first keeps Choicety in line with the item clicked. This matters
        /// because SetCurChoiceid highlights by Choicety.
        /// </summary>
        public void OnChoiceClick(ChoiceType ctype, int choiceid)
        {
            SetChoiceType(ctype);
            SetCurChoiceid(choiceid);
        }

        public void SetChoiceHighLight(ChoiceType ctype, int choiceid)
        {
            Transform tfChild;
            DlgChoiceItem dci;
            for (int i = 0; i < tfContent.childCount; i++)
            {
                tfChild = tfContent.GetChild(i);
                if (tfChild == null)
                    continue;
                dci = tfChild.GetComponent<DlgChoiceItem>();
                if (dci == null)
                    continue;
                // Only an item matching both kind and ID turns green, and every other item turns
                // white.
                dci.SetHighLight(dci.ChoiceType == ctype && dci.ChoiceID == choiceid);
            }
        }

        private void SetCurOpType(OpType ot)
        {
            this.Opty = ot;
            SetOpHighLight();
            // Leaving add mode clears the item highlights by matching against ID -1, which turns
            // white every item whose ID is not -1.
            if (ot != OpType.otAdd)
                SetChoiceHighLight(this.Choicety, -1);
        }

        private void SetCurChoiceid(int choiceid)
        {
            // The mode is set to add before the ID is stored, so SetCurOpType skips its clearing
            // step and the new highlight stays.
            SetCurOpType(OpType.otAdd);
            this.CurChoiceID = choiceid;
            SetChoiceHighLight(this.Choicety, choiceid);
        }

        public void SetOpHighLight()
        {
            // Exactly one of the erase and drag buttons is green, or neither is when the panel is
            // in add mode.
            btnErase.image.color = (this.Opty == OpType.oterase) ? Color.green : Color.white;
            btnDrag.image.color = (this.Opty == OpType.otDrag) ? Color.green : Color.white;
        }
    }
}
