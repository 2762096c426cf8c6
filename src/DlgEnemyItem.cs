/*
 * Shows one enemy entry: the enemy's icon on a button when the army id is positive, otherwise a
 * generic soldier or tower picture. The count reads "x?" when it is zero or less. Clicking the
 * button opens that army's info.
 */
using UnityEngine;
using UnityEngine.UI;

using HOT.Config;

public class DlgEnemyItem : MonoBehaviour
{
    public Image imgSolider;
    public Image imgTower;
    public Button btnArmy;
    public Text txtCount;
    
    private int Armyid;

    // Use this for initialization
    void Start()
    {
        btnArmy.onClick.AddListener(OnBtnArmyClick);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetData(int armyid, bool isTower, int cnt)
    {
        Armyid = armyid;

        // An id of 0, as sent by DlgEnemyList when types are hidden, hides the button and shows
        // the generic picture chosen by isTower.
        if(armyid > 0)
        {
            imgSolider.gameObject.SetActive(false);
            imgTower.gameObject.SetActive(false);            
            btnArmy.image.sprite = ArmyInfoManager.Instance.GetEnemyIcon(armyid);
            btnArmy.gameObject.SetActive(true);
        }
        else
        {
            imgSolider.gameObject.SetActive(!isTower);
            imgTower.gameObject.SetActive(isTower);
            btnArmy.gameObject.SetActive(false);
        }

        
        if(cnt > 0)
        {
            txtCount.text = string.Format("x{0}", cnt);
        }
        else
        {
            txtCount.text = "x?";        
        }
        
    }

    private void OnBtnArmyClick()
    {
        // An id of 0 opens no army info.
        if (Armyid == 0) return;
        ArmyInfoManager.Instance.ShowArmyInfo(Armyid);
    }
}
