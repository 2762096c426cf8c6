/*
 * Lose dialog whose buttons pass 2 to the battle controller's CancelBattle and Restart, where the
 * battle dialog passes 0 and the win dialog 1.
 */
using UnityEngine;
using UnityEngine.UI;

using HOT.Battle;

public class DlgLose : MonoBehaviour
{
    public Button btnCancel;
    public Button btnRestart;

    // Use this for initialization
    void Start()
    {
        btnCancel.onClick.AddListener(OnCancel);   
        btnRestart.onClick.AddListener(OnRestart);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ShowDialog(bool show)
    {
        gameObject.SetActive(show);
    }

    private void OnCancel()
    {
        BattleManager.Instance.batController.CancelBattle(2);
    }

    private void OnRestart()
    {
        BattleManager.Instance.batController.Restart(2);
    }
}
