/*
 * Resolves icon sprites for armies, enemies, illustrations, army types, skills and buffs, and
 * opens or closes the army detail dialog. Every lookup needs goArmyInfoMngr to be set first. Until
 * then each getter returns null. After that, each atlas and the dialog are fetched once by name
 * from the UICtrlPair component on that object and cached in a field. Callers reach it through the
 * static Instance, as BuffPanelBhr does for buff icons.
 */
using HOT.Common;
using UnityEngine;
using HOT.Config;
using HOT.Battle;


    public class ArmyInfoManager
    {

    /// <summary>
    /// Root object carrying the UICtrlPair that every lazy getter reads. While it is null, all icon
    /// and dialog requests return null.
    /// </summary>
    public GameObject goArmyInfoMngr;

    SpriteAtlas ArmySpriteList;         //兵
    SpriteAtlas EnemySpriteList;        //敌人
    SpriteAtlas DrawingSpriteList;      //图鉴的贴图
    SpriteAtlas ArmyTypeSpriteList;     //兵种
    SpriteAtlas SkillSpriteList;        //技能
    SpriteAtlas BuffSpriteList;         //Buff

    /// <summary>
    /// Cached by GetDlgInfo. CloseArmyInfo only acts once it has been fetched.
    /// </summary>
    DlgArmyInfo dlgInfo;

    /// <summary>
    /// Leaves goArmyInfoMngr null, so nothing resolves until a caller assigns it.
    /// </summary>
    public ArmyInfoManager() {
        goArmyInfoMngr = null;

        ArmySpriteList = null;
        EnemySpriteList = null;
        DrawingSpriteList = null;
        BuffSpriteList = null;
    }

    // 获取兵的贴图
    public Sprite GetArmyIcon(int Armyid)
    {
        // Loads or reuses the cached atlas. A null here means goArmyInfoMngr is still unset or the
        // atlas was not found.
        SpriteAtlas sa = GetArmySprites();

        if (sa == null) return null;

        // Army, enemy and illustration sprites are named by the facade entry's army_icon rather
        // than by the army id, so several armies can share one sprite.
        return sa.GetSprite(InfoHelper.GetFacadeInfo(Armyid).army_icon.ToString());
    }

    // 获取敌人的贴图
    public Sprite GetEnemyIcon(int Armyid)
    {
        SpriteAtlas sa = GetEnemySprites();

        if (sa == null) return null;

        return sa.GetSprite(InfoHelper.GetFacadeInfo(Armyid).army_icon.ToString());
    }


    // 获取图鉴的贴图
    public Sprite GetArmyDrawing(int Armyid)
    {
        SpriteAtlas sa = GetDrawingSprites();

        if (sa == null) return null;

        return sa.GetSprite(InfoHelper.GetFacadeInfo(Armyid).army_icon.ToString());
    }

    // 获取兵种的贴图
    public Sprite GetArmyTypeIcon(int ArmyTypeid)
    {
        SpriteAtlas sa = GetArmyTypeSprites();

        if (sa == null) return null;

        // Army type, skill and buff sprites are named by the id itself, e.g. skill id 1203 looks
        // up sprite "1203".
        return sa.GetSprite(ArmyTypeid.ToString());
    }

    // 获取技能的贴图
    public Sprite GetSkillIcon(int Skillid)
    {
        SpriteAtlas sa = GetSkillSprites();

        if (sa == null) return null;

        return sa.GetSprite(Skillid.ToString());
    }

    /// 获得buff贴图
    public Sprite GetBuffIcon(int buffid)
    {
        SpriteAtlas sa = GetBuffSprites();

        if (sa == null) return null;

        return sa.GetSprite(buffid.ToString());
    }

    /// <summary>
    /// Does nothing when the dialog cannot be resolved.
    /// </summary>
    public void ShowArmyInfo(int Armyid) {
        DlgArmyInfo dlg = GetDlgInfo();
        if (dlg != null) {
            // Data is set before activation, so the dialog becomes visible already filled for this
            // army.
            dlg.SetData( Armyid );
            dlg.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Only hides the dialog, leaving it cached for the next ShowArmyInfo.
    /// </summary>
    public void CloseArmyInfo()
    {
        if (dlgInfo != null)
        {
            dlgInfo.gameObject.SetActive( false );
        }
    }

    /// <summary>
    /// Lazy cache: a null result from GetCtrlComponent is not remembered, so the lookup is tried
    /// again on the next call.
    /// </summary>
    SpriteAtlas GetArmySprites() {
        if (ArmySpriteList == null) {
            if (goArmyInfoMngr == null) {
                return null;
            }
            // The same UICtrlPair serves every atlas and the dialog, each addressed by a fixed
            // control name.
            UICtrlPair pair = goArmyInfoMngr.GetComponent<UICtrlPair>();
            ArmySpriteList = pair.GetCtrlComponent<SpriteAtlas>("ArmyIcon");
        }
        return ArmySpriteList;
    }

    SpriteAtlas GetEnemySprites() {
        if (EnemySpriteList == null) {
            if (goArmyInfoMngr == null) {
                return null;
            }
            UICtrlPair pair = goArmyInfoMngr.GetComponent<UICtrlPair>();
            EnemySpriteList = pair.GetCtrlComponent<SpriteAtlas>("EnemyIcon");
        }
        return EnemySpriteList;
    }

    SpriteAtlas GetDrawingSprites()
    {
        if (DrawingSpriteList == null)
        {
            if (goArmyInfoMngr == null)
            {
                return null;
            }
            UICtrlPair pair = goArmyInfoMngr.GetComponent<UICtrlPair>();
            DrawingSpriteList = pair.GetCtrlComponent<SpriteAtlas>("Drawing");
        }
        return DrawingSpriteList;
    }

    SpriteAtlas GetArmyTypeSprites()
    {
        if (ArmyTypeSpriteList == null)
        {
            if (goArmyInfoMngr == null)
            {
                return null;
            }
            UICtrlPair pair = goArmyInfoMngr.GetComponent<UICtrlPair>();
            ArmyTypeSpriteList = pair.GetCtrlComponent<SpriteAtlas>("ArmyTypeIcon");
        }
        return ArmyTypeSpriteList;
    }

    SpriteAtlas GetSkillSprites()
    {
        if (SkillSpriteList == null)
        {
            if (goArmyInfoMngr == null)
            {
                return null;
            }
            UICtrlPair pair = goArmyInfoMngr.GetComponent<UICtrlPair>();
            SkillSpriteList = pair.GetCtrlComponent<SpriteAtlas>("SkillIcon");
        }
        return SkillSpriteList;
    }

    SpriteAtlas GetBuffSprites()
    {
        if (BuffSpriteList == null)
        {
            if (goArmyInfoMngr == null)
            {
                return null;
            }
            UICtrlPair pair = goArmyInfoMngr.GetComponent<UICtrlPair>();
            BuffSpriteList = pair.GetCtrlComponent<SpriteAtlas>("BuffIcon");
        }
        return BuffSpriteList;
    }

    /// <summary>
    /// Same lazy pattern as the atlas getters, resolving the DlgArmyInfo control by name.
    /// </summary>
    DlgArmyInfo GetDlgInfo()
    {
        if (dlgInfo == null)
        {
            if (goArmyInfoMngr == null)
            {
                return null;
            }
            UICtrlPair pair = goArmyInfoMngr.GetComponent<UICtrlPair>();
            dlgInfo = pair.GetCtrlComponent<DlgArmyInfo>("DlgArmyInfo");
        }
        return dlgInfo;
    }

    /// <summary>
    /// Shared instance used by the UI code; it has no lazy creation and exists from type
    /// initialization.
    /// </summary>
    public static ArmyInfoManager Instance = new ArmyInfoManager();

}
