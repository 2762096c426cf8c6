using System;
using UnityEngine;
using UnityEngine.UI;

public class DlgNewMission : MonoBehaviour
{
    public InputField ifMissionID;
    public InputField ifRowCnt;
    public InputField ifColumnCnt;
    public Button btnCreate;
    public Button btnClose;

    public Action<string, int, int> OnNewMission;

    // Use this for initialization
    void Start()
    {
        btnClose.onClick.AddListener(OnbtnCloseClick);
        btnCreate.onClick.AddListener(OnBtnCreateClick);
        ifMissionID.text = string.Empty;
        // Both sizes start at "10", so the size fields are never empty when the dialog first
        // opens.
        ifRowCnt.text = "10";
        ifColumnCnt.text = "10";
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnbtnCloseClick()
    {
        this.gameObject.SetActive(false);
    }


    public void OnBtnCreateClick()
    {
        // An empty id blocks creation without any message.
        if (string.IsNullOrEmpty(ifMissionID.text))
            return;

        if (OnNewMission != null)
        {
            // Sizes that are empty, not numbers, or not above zero block creation the same way.
            int vrows, vcols;
            if (!int.TryParse(ifRowCnt.text, out vrows) || !int.TryParse(ifColumnCnt.text, out vcols) || vrows <= 0 || vcols <= 0)
                return;
            // Columns are passed before rows, matching how NewMission uses its arguments in
            // CreateMap.
            OnNewMission(ifMissionID.text, vcols, vrows);
        }
    }

}
