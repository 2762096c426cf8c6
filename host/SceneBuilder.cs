// The host's part of Unity: builds the scene that Unity would load from the game's scene file (its
// roots, their components and the fields a scene would fill) and registers the prefabs that
// Resources.Load serves.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using HexCore;
using HOT.Battle;
using HOT.Config;
using HOT.UI;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityEngine.UI;

public static class SceneBuilder
{
    // Fields that hold a template: built inactive, as a child of their owner (outside any container).
    static readonly HashSet<string> Templates = new HashSet<string>
    {
        "GroupItem", "LevelItem", "item", "tfItem", "goItem", "goBuffItem", "imgItem", "btnItem",
        "BuffPrefab", "ArmyDiedPrefab", "cellPrefab", "cellCtrlPrefab", "BloodPrefab", "EnergyPrefab",
        "EnergyFullPrefab", "DamageNumPrefab", "ArmyTypeIconPrefab", "StoneLauncherPrefab",
        "BrakeLauncherPrefab", "LauncherSwitchPrefab", "NpcIconPrefab", "BornEffectPrefab", "SelectedEffect",
    };
    // Fields that the game's code sets itself.
    static readonly HashSet<string> SetByCode = new HashSet<string> { "uiCtrlBhr", "ArmyCtrl" };

    /// <summary>Builds the scene and starts it: the start class wakes first, then the other roots.</summary>
    public static GameStart Build()
    {
        GameObject start = Template("GameStart", null);
        GameObject uiCanvas = Template("UICanvas", null, typeof(Canvas));
        GameObject battleCanvas = Template("BattleCanvas", null, typeof(Canvas));
        GameObject battle = Template("Battle", null);
        GameObject rig = Template("CameraRig", null);
        GameObject touch = Template("EasyTouch", null, typeof(EasyTouch));
        uiCanvas.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
        battleCanvas.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);

        // The camera rig: HexMapCamera pans the rig and zooms by its stick; the camera looks down.
        HexMapCamera mapCamera = rig.AddComponent<HexMapCamera>();
        mapCamera.stickMinZoom = -250f;
        mapCamera.stickMaxZoom = -45f;
        mapCamera.moveSpeed = 100f;
        Fill(mapCamera);
        Child("Main Camera", mapCamera.stick, typeof(Camera)).transform.localPosition = new Vector3(0, 100f, 0);

        // The battle root: grid, armies, effects and the ground that takes taps.
        HexGrid grid = Child("HexGrid", battle.transform, typeof(HexGrid)).GetComponent<HexGrid>();
        grid.mapCamera = mapCamera;
        grid.gridCanvas = Child("gridCanvas", grid.transform, typeof(Canvas)).GetComponent<Canvas>();
        Fill(grid);
        HexCellCtrlBhr cellCtrl = grid.cellCtrlPrefab;
        cellCtrl.texTerrains = Enum.GetNames(typeof(HexCellType)).Select(n => Sprite(n.Substring(3).ToLowerInvariant())).ToArray();
        cellCtrl.imgVisionMask.sprite = Sprite("fog");
        cellCtrl.imgForbid.sprite = Sprite("forbid");
        cellCtrl.imgHighlight.sprite = Sprite("highlight");
        cellCtrl.imgTerrain.gameObject.AddComponent<PolygonClick>();
        cellCtrl.posTxt.gameObject.SetActive(false);
        foreach (GameObject effect in new[] { cellCtrl.swampEffectOb, cellCtrl.forestEffectOb, cellCtrl.mountainEffectOb, cellCtrl.shieldEffectOb,
            cellCtrl.brokenShieldEffectOb, cellCtrl.smokeBombEffectOb, cellCtrl.doubleSwordEffectOb, cellCtrl.hexEdgeLine, cellCtrl.imgForbid.gameObject, cellCtrl.imgHighlight.gameObject, cellCtrl.imgVisionMask.gameObject })
        {
            effect.SetActive(false);
        }
        Label(cellCtrl.doubleSwordEffectOb, "target");
        Child("Ground", battle.transform, typeof(Collider), typeof(HexGroundBhr));
        MapArmy mapArmy = Make<MapArmy>("MapArmy", battle.transform);
        MapEffect mapEffect = Add<MapEffect>("MapEffect", battle.transform);
        Label(mapEffect.BornEffectPrefab, "birth");
        Label(mapEffect.SelectedEffect, "selected");

        // The battle canvas: BattleUI and its dialogs, the died-army panel.
        BattleUI battleUI = battleCanvas.AddComponent<BattleUI>();
        battleUI.dlgArmyList = Add<DlgArmyList>("DlgArmyList", battleCanvas.transform);
        battleUI.dlgArmyList.gameObject.SetActive(false);
        battleUI.dlgBattleCrtl = Make<DlgBattleCtrl>("DlgBattleCtrl", battleCanvas.transform);
        battleUI.dlgBattleCrtl.dlgArmyList = battleUI.dlgArmyList;
        Fill(battleUI.dlgBattleCrtl);
        // The placing controls and the fighting controls sit in the two groups that SwitchStatus shows.
        DlgBattleCtrl ctrl = battleUI.dlgBattleCrtl;
        foreach (Component c in new Component[] { ctrl.txtPlaceInfo, ctrl.tfArmyList, ctrl.btnRemove, ctrl.btnReplace, ctrl.btnBeginFight })
        {
            c.transform.SetParent(ctrl.goPlaceArmy.transform, false);
        }
        foreach (Component c in new Component[] { ctrl.btnNext, ctrl.btnRestart, ctrl.txtRounds })
        {
            c.transform.SetParent(ctrl.goFighting.transform, false);
        }
        battleUI.dlgBattleCrtl.gameObject.SetActive(false);
        Fill(battleUI);
        battleUI.imgbg.gameObject.SetActive(false);
        // The score digits that UIScore takes from the atlas beside it, and its up and down marks.
        UIScore score = battleUI.dlgWin.uiScore;
        score.gameObject.AddComponent<SpriteAtlas>().sprites.AddRange(Enumerable.Range(0, 10).Select(i => Sprite(i.ToString())));
        score.imgUp.sprite = Sprite("up");
        score.imgDown.sprite = Sprite("down");
        battleUI.dlgWin.txtFullScore.text = "full score";
        battleUI.dlgSwitchRound.imgRed.sprite = Sprite("banner_red");
        battleUI.dlgSwitchRound.imgBlue.sprite = Sprite("banner_blue");
        battleUI.dlgSwitchRound.Speed = 2000f;
        battleUI.dlgSwitchRound.StayAfterSlide = 0.5f;
        battleUI.dlgSwitchRound.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, 200f);
        Child("icon", battleUI.dlgBattleCrtl.tfItem, typeof(Image));
        battleUI.dlgBattleCrtl.dlgEnemyList.goItem.AddComponent<DlgEnemyItem>();
        Fill(battleUI.dlgBattleCrtl.dlgEnemyList.goItem.GetComponent<DlgEnemyItem>());
        DlgArmyDetail detail = battleUI.dlgArmyDetail;
        detail.goBuffItem.AddComponent<DlgBuffItem>();
        Fill(detail.goBuffItem.GetComponent<DlgBuffItem>());
        // The detail pages: a unit's two (stats, skill and buffs; its speciality) and a tower's one.
        Under(detail.tfPage1, detail.txtHP, detail.txtMotion, detail.txtAttackDamage, detail.txtAttackRange, detail.txtVision, detail.txtAnger,
            detail.txtAngerSkill, detail.txtAgainst, detail.btnSkillDesc, detail.goSkillDesc.transform, detail.tfBuffList, detail.btnToPage2);
        Under(detail.goSkillDesc.transform, detail.txtSkillDesc);
        Under(detail.tfPage2, detail.txtSpecial, detail.btnToPage1);
        Under(detail.goPageTower.transform, detail.txtHP_Tower, detail.txtAttackCD_Tower, detail.txtAttackDamage_Tower, detail.txtAttackRange_Tower, detail.txtSpecial_Tower);
        DlgEnemyList enemies = battleUI.dlgBattleCrtl.dlgEnemyList;
        Under(enemies.goSoliderList.transform, enemies.tfSoliderContainer);
        Under(enemies.goTowerList.transform, enemies.tfTowerContainer);
        mapArmy.armyDiedPanel = Add<ArmyDiedPanel>("ArmyDiedPanel", battleCanvas.transform);
        Fill(mapArmy);
        // What each army view gets besides its model.
        mapArmy.BloodPrefab.buffPanel.BuffPrefab.AddComponent<Image>();
        mapArmy.BloodPrefab.buffPanel.BuffPrefab.AddComponent<ImageFlash>().enabled = false;
        foreach (TextMesh t in new[] { mapArmy.BloodPrefab.cdTxt, mapArmy.BloodPrefab.besiegeTxt, mapArmy.BloodPrefab.lonelyTxt })
        {
            t.gameObject.SetActive(false);
        }
        mapArmy.StoneLauncherPrefab.TrackLine.line.positionCount = mapArmy.StoneLauncherPrefab.TrackLine.Density + 1;
        Label(mapArmy.StoneLauncherPrefab.StoneTrans.gameObject, "stone");
        Child("LauncherSwitch", mapArmy.LauncherSwitchPrefab.transform, typeof(Image), typeof(LauncherSwitch)).GetComponent<Image>().sprite = Sprite("launcher");
        DamageNumber damage = mapArmy.DamageNumPrefab;
        damage.Numbers = Enumerable.Range(0, 10).Select(i => Digit("-" + i, damage.transform)).ToArray();
        damage.GreenNumbers = Enumerable.Range(0, 10).Select(i => Digit("+" + i, damage.transform)).ToArray();
        Label(mapArmy.NpcIconPrefab, "NPC");
        Label(mapArmy.EnergyFullPrefab, "energy full");

        mapArmy.armyDiedPanel.ArmyDiedPrefab.AddComponent<ArmyDiedCtrl>();
        Fill(mapArmy.armyDiedPanel.ArmyDiedPrefab.GetComponent<ArmyDiedCtrl>());

        // The UI canvas: main UI, the editor beside the menu, the toast, the army-info holder, the test panel.
        DlgMapEditor editor = Add<DlgMapEditor>("DlgMapEditor", uiCanvas.transform);
        editor.gameObject.SetActive(false);
        // The tool panel wakes with the editor (its Start sets drag mode); btnShowPnl hides and shows it.
        editor.dlgRightPanel.gameObject.SetActive(true);
        editor.dlgRightPanel.btnItem.gameObject.AddComponent<DlgChoiceItem>();
        Fill(editor.dlgRightPanel.btnItem.GetComponent<DlgChoiceItem>());
        MainUI mainUI = Make<MainUI>("MainUI", uiCanvas.transform);
        mainUI.dlgMain = Make<DlgMain>("DlgMain", mainUI.transform);
        mainUI.dlgMain.MapEditor = editor;
        Fill(mainUI.dlgMain);
        mainUI.dlgMain.gameObject.SetActive(false);
        Fill(mainUI);
        DlgLevels levels = mainUI.dlgMain.dlgLevels;
        Child("txtTitle", levels.GroupItem.transform, typeof(Text));
        Child("List", levels.GroupItem.transform);
        levels.LevelItem.AddComponent<Button>();
        Fill(levels.LevelItem.AddComponent<DlgLevelItem>());
        levels.LevelItem.GetComponent<DlgLevelItem>().imgClose.sprite = Sprite("locked");
        // The tutorial panel: its picture, and a close button wired in the scene.
        GameObject tutorials = mainUI.dlgMain.dlgTutorials;
        tutorials.AddComponent<Image>().sprite = Sprite("tutorial");
        Button close = Child("btnClose", tutorials.transform, typeof(Image), typeof(Button)).GetComponent<Button>();
        close.onClick.AddListener(() => tutorials.SetActive(false));

        GameObject tip = Child("DlgTip", uiCanvas.transform, typeof(WarningDlg));
        GameObject tipText = Template("Text", tip.transform, typeof(Text), typeof(Animator), typeof(WarningTipCtrlBhr));
        // The tip's clip: two seconds on screen, then its end event hides the tip.
        tipText.GetComponent<Animator>().clipLength = 2f;
        tipText.GetComponent<Animator>().clipEndEvent = "OnPlayEnd";
        Pairs(tip, ("Panel", Child("Panel", tip.transform)), ("Text", tipText));
        tip.SetActive(false);

        GameObject infoMngr = Child("ArmyInfoManager", uiCanvas.transform);
        DlgArmyInfo dlgInfo = Add<DlgArmyInfo>("DlgArmyInfo", infoMngr.transform);
        dlgInfo.gameObject.SetActive(false);
        dlgInfo.tfTip.gameObject.AddComponent<CanvasGroup>();
        dlgInfo.tfTip.txtHint.gameObject.AddComponent<ContentSizeFitter>();
        Under(dlgInfo.goMotion.transform, dlgInfo.txtMotion);
        Under(dlgInfo.goAttackCD.transform, dlgInfo.txtAttackCD);
        Under(dlgInfo.goArmyInfo.transform, dlgInfo.btnArmyType, dlgInfo.btnSkill, dlgInfo.btnBesiege, dlgInfo.btnCompose, dlgInfo.btnGarrison);
        List<(string, GameObject)> atlases = new[] { "ArmyIcon", "EnemyIcon", "Drawing", "ArmyTypeIcon", "SkillIcon", "BuffIcon" }
            .Select(n => (n, Child(n, infoMngr.transform, typeof(SpriteAtlas)))).ToList();
        atlases.Add(("DlgArmyInfo", dlgInfo.gameObject));
        Pairs(infoMngr, atlases.ToArray());

        UITest test = Make<UITest>("UITest", uiCanvas.transform);
        test.goBattle = battleCanvas;
        test.goEditor = editor.gameObject;
        Fill(test);

        // The confirm dialog prefab that ConfirmManager loads.
        GameObject confirm = Template("DlgConfirm", null, typeof(DlgConfirm));
        Fill(confirm.GetComponent<DlgConfirm>());
        Resources.Register("Prefabs/UI/DlgConfirm", confirm);

        GameStart game = start.AddComponent<GameStart>();
        game.mainUI = mainUI;
        game.uiCanvas = uiCanvas.transform;
        game.tfBattle = battle.transform;
        game.goArmyInfoMngr = infoMngr;
        start.SetActive(true);
        RegisterArmyModels(infoMngr.GetComponent<UICtrlPair>());
        foreach (GameObject root in new[] { uiCanvas, battleCanvas, battle, rig, touch })
        {
            root.SetActive(true);
        }
        return game;
    }

    /// <summary>
    /// The army models that MapArmy loads from Prefabs/Army/&lt;army_3d_resource&gt;, one for each
    /// facade row, and the blank icons of the atlases, named as ArmyInfoManager looks them up.
    /// </summary>
    static void RegisterArmyModels(UICtrlPair atlases)
    {
        foreach (FacadeInfo facade in ConfigMgr.Instance.GetFacadeInfos().Values)
        {
            GameObject model = Template("Army" + facade.army_id, null, typeof(UICtrlPair), typeof(ArmyCtrlBhr), typeof(MoveCtrlBhr), typeof(AttackCtrlBhr), typeof(AnimationPlayer), typeof(Animator));
            GameObject main = Child("Main", model.transform);
            // The model's mesh, drawn with the army shader (ArmyCtrlBhr sets its _State; 2 hides it).
            Label(main, facade.army_name);
            main.AddComponent<MeshRenderer>();
            model.GetComponent<UICtrlPair>().pairs.Add(new UICtrlPair.Pair { name = "Main", ctrl = main });
            model.GetComponent<ArmyCtrlBhr>().BloodPanelPos = new Vector3(0, 10f, 0);
            AttackCtrlBhr attack = model.GetComponent<AttackCtrlBhr>();
            attack.bulletSpeed = 60f;
            attack.bulletContent = model.transform;
            attack.bulletPrefab = Template("bullet", model.transform, typeof(BulletCtrlBhr));
            AnimationPlayer player = model.GetComponent<AnimationPlayer>();
            player.Animator = model.GetComponent<Animator>();
            player.AttackTime = player.StrikeTime = player.HitTime = 0.5f;
            player.DieTime = 1f;
            Resources.Register("Prefabs/Army/" + facade.army_3d_resource, model);
            foreach (string atlas in new[] { "ArmyIcon", "EnemyIcon", "Drawing" })
            {
                atlases.GetCtrlComponent<SpriteAtlas>(atlas).sprites.Add(Sprite(facade.army_icon.ToString()));
            }
        }
        foreach ((string atlas, IEnumerable<int> ids) in new (string, IEnumerable<int>)[] { ("BuffIcon", ConfigMgr.Instance.GetBuffInfos().Keys),
            ("SkillIcon", ConfigMgr.Instance.GetAngerInfos().Keys), ("ArmyTypeIcon", ConfigMgr.Instance.GetArmyTypeInfos().Keys) })
        {
            atlases.GetCtrlComponent<SpriteAtlas>(atlas).sprites.AddRange(ids.Select(id => Sprite(id.ToString())));
        }
    }

    /// <summary>Puts the controls under the page or group that holds them in the scene.</summary>
    static void Under(Transform group, params Component[] controls)
    {
        foreach (Component c in controls)
        {
            c.transform.SetParent(group, false);
        }
    }

    /// <summary>An object with a RectTransform and the given components under parent.</summary>
    public static GameObject Child(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<RectTransform>();
        go.transform.SetParent(parent, false);
        foreach (Type t in components)
        {
            go.AddComponent(t);
        }
        return go;
    }

    static GameObject Template(string name, Transform parent, params Type[] components)
    {
        GameObject go = Child(name, parent);
        go.SetActive(false);
        foreach (Type t in components)
        {
            go.AddComponent(t);
        }
        return go;
    }

    static T Make<T>(string name, Transform parent) where T : Component
    {
        return Child(name, parent, typeof(T)).GetComponent<T>();
    }

    static T Add<T>(string name, Transform parent) where T : Component
    {
        T c = Make<T>(name, parent);
        Fill(c);
        return c;
    }

    static void Pairs(GameObject go, params (string name, GameObject ctrl)[] pairs)
    {
        UICtrlPair pair = go.AddComponent<UICtrlPair>();
        foreach ((string name, GameObject ctrl) p in pairs)
        {
            pair.pairs.Add(new UICtrlPair.Pair { name = p.name, ctrl = p.ctrl });
        }
    }

    /// <summary>A text mesh on the object, standing in for its art.</summary>
    static void Label(GameObject go, string text)
    {
        go.AddComponent<TextMesh>().text = text;
    }

    /// <summary>A damage digit that goes away after a second.</summary>
    static GameObject Digit(string text, Transform parent)
    {
        GameObject go = Template(text, parent, typeof(TextMesh), typeof(EffectBhr));
        go.GetComponent<TextMesh>().text = text;
        go.GetComponent<EffectBhr>().LifeTime = 1f;
        return go;
    }

    /// <summary>A blank sprite, named.</summary>
    public static Sprite Sprite(string name)
    {
        return new Sprite { name = name };
    }

    /// <summary>
    /// The scene's one generic rule: each empty field of a component or game object type gets a
    /// child named after the field, carrying the field's component (itself filled the same way);
    /// hidden dialogs and templates start inactive.
    /// </summary>
    public static void Fill(Component c)
    {
        for (Type t = c.GetType(); t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
            {
                Type ft = f.FieldType;
                if (!(typeof(Component).IsAssignableFrom(ft) || ft == typeof(GameObject)) || SetByCode.Contains(f.Name) || (f.GetValue(c) as UnityEngine.Object) != null)
                {
                    continue;
                }
                if (f.Name == "rect")
                {
                    // The object's own rectangle.
                    f.SetValue(c, c.transform);
                    continue;
                }
                // A dialog is named after its class, as the game's scene names them.
                string name = ft.Name.StartsWith("Dlg") ? ft.Name : f.Name;
                GameObject go = Templates.Contains(f.Name) ? Template(name, c.transform) : Child(name, c.transform);
                Component fc = null;
                if (ft != typeof(GameObject) && ft != typeof(Transform) && ft != typeof(RectTransform))
                {
                    fc = go.AddComponent(ft);
                    if (fc is Button || fc is Toggle)
                    {
                        // A button's image and its label, which shows the button's name.
                        ((Selectable)fc).targetGraphic = go.AddComponent<Image>();
                        Child("Text", go.transform, typeof(Text)).GetComponent<Text>().text = f.Name;
                    }
                }
                f.SetValue(c, ft == typeof(GameObject) ? go : (object)(fc ?? go.transform));
                if (ft.Name.StartsWith("Dlg") && ft != typeof(DlgLevels) || f.Name == "dlgTutorials")
                {
                    go.SetActive(false);
                }
                if (fc != null && ft.Assembly == typeof(GameStart).Assembly)
                {
                    Fill(fc);
                }
            }
        }
    }
}
