/*
 * A clickable entry in the editor's choice list. It carries a choice type and ID, shows a title
 * through txtTitle, and reports clicks through OnChooseItem if a handler is set. It also tints its
 * own Image green or white to show whether it is selected.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace HOT.UI
{
    public class DlgChoiceItem : MonoBehaviour
    {
        public Text txtTitle;
        public ChoiceType ChoiceType;
        public int ChoiceID;
        public Action<ChoiceType, int> OnChooseItem;

        public string ChoiceTitle
        {
            get { return txtTitle.text; }
            set { txtTitle.text = value; }
        }

        // Use this for initialization
        void Start()
        {
            // The click handler is hooked only if a Button sits on the same object; without one
            // the item never reports a choice.
            Button btn = this.GetComponent<Button>();
            if (btn != null)
                btn.onClick.AddListener(OnChoose);
        }

        // Update is called once per frame
        void Update()
        {

        }

        private void OnChoose()
        {
            if (OnChooseItem == null)
                return;
            OnChooseItem(ChoiceType, ChoiceID);
        }


        public void SetHighLight(bool on)
        {
            Image img = this.GetComponent<Image>();
            // Expects an Image on the same object, since GetComponent's result is used without a
            // null check.
            img.color = on ? Color.green : Color.white;
        }
    }
}
