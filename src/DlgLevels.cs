/*
 * Builds a scrollable list of level groups, each with a title and one item per level, and sends
 * level clicks to OnLevelClick. It listens to LevelManager score and group-open events, which
 * update items already built. After building, it scrolls the horizontal bar toward the last open
 * group.
 */
using System.Collections;
using System.Collections.Generic;
using HOT.Around;
using HOT.Config;
using HOT.Data;
using HOT.UI;
using UnityEngine;
using UnityEngine.UI;

public class DlgLevels : MonoBehaviour
{
    public GameObject GroupItem;
    public GameObject LevelItem;
    public Transform Content;
    public ScrollRect srScrollView;
    public System.Action<int> OnLevelClick=null;
    /// <summary>
    /// Created in Start before anything is built; the event handlers search it by level or group
    /// id.
    /// </summary>
    List<DlgLevelItem> LstItems;

    // Use this for initialization
    void Start () {
        LstItems=new List<DlgLevelItem>();
        // The handlers are subscribed before InitItems fills LstItems; they only loop over
        // whatever items exist when an event fires.
        LevelManager.Instance.OnScoreChanged+=OnScoreChanged;
        LevelManager.Instance.OnGroupOpen+=OnGroupOpen;
        InitItems();
    }
    
    // Update is called once per frame
    void Update () {
        
    }
    void InitItems()
    {
        var Groups=LevelManager.Instance.GetAllGroups();
        if (Groups.Count == 0)
            return;
        bool hasOpen=false;
        Transform tfLevelParent;
        Transform tfCurLevelParent=null;
        // Holds the 1-based position of the last open group, because a later open group overwrites
        // it. It stays 0 if no group is open.
        int posGroup=0;

        // Counts only groups that have a "List" child, because the continue below skips pos++.
        int pos=1;
        foreach (var kv in Groups)
        {
            var tfGroup = AddGroup(Content);

            //add title
            var tfTitle = tfGroup.Find("txtTitle");
            if(tfTitle!=null){
                var txtTitle=tfTitle.GetComponent<Text>();
                if (txtTitle != null)
                {
                    txtTitle.text = InfoHelper.GetGroupName(kv.Key);
                }
            }

            //add levels
            tfLevelParent = tfGroup.Find("List");
            if (tfLevelParent == null)
                continue;
            var levels = InfoHelper.GetGroupLevels(kv.Key);

            //是否开放 高亮
            hasOpen = LevelManager.Instance.IsGroupOpen(kv.Key);
            
            if(hasOpen){
                posGroup=pos;
                tfCurLevelParent=tfGroup;
            }
            for (int i = 0; i < levels.Count; i++)
            {
                // Each item gets the group's open flag; OnGroupOpen can later switch it on.
                LstItems.Add(AddLevel(tfLevelParent, kv.Key, levels[i].id, hasOpen));
            }
            pos++;
        }

        //滚动到合适的位置
        StartCoroutine(ScrollToThisGroup(tfCurLevelParent,posGroup,Groups.Count));
    }
    Transform AddGroup(Transform tfParent)
    {
        // The clone is activated and its local transform reset after SetParent, since SetParent
        // keeps the world position and the clone would otherwise sit offset or scaled under the
        // parent.
        var tf = Instantiate<GameObject>(GroupItem);
        tf.SetActive(true);
        tf.transform.SetParent(tfParent);
        tf.transform.localPosition = Vector3.zero;
        tf.transform.localScale = Vector3.one;
        tf.transform.localEulerAngles = Vector3.zero;

        return tf.transform;
    }
    DlgLevelItem AddLevel(Transform tfParent, int gid, int lid, bool IsOpen)
    {
        var tf = Instantiate<GameObject>(LevelItem);
        tf.SetActive(true);
        tf.transform.SetParent(tfParent);
        tf.transform.localPosition = Vector3.zero;
        tf.transform.localScale = Vector3.one;
        tf.transform.localEulerAngles = Vector3.zero;

        var di = tf.GetComponent<DlgLevelItem>();
        if (di != null)
        {
            // Passing OnItemClick makes every level click go through this dialog before it reaches
            // OnLevelClick.
            di.SetData(gid, lid, IsOpen, OnItemClick);
        }
        return di;
    }
    IEnumerator ScrollToThisGroup(Transform tfTarget, int gid, int total)
    {
        // Waits one frame so the layout has sized Content before its width is read.
        yield return 1;
        var rectView = srScrollView.GetComponent<RectTransform>();
        var rectContent = Content.GetComponent<RectTransform>();
        var rectTarget = tfTarget?.GetComponent<RectTransform>();
        // No scrolling happens while the content still has zero width.
        if (rectContent.rect.width > 0)
        {
            // Aims to show the target group in view: e.g. gid 8, total 10 gives (8-3)/5 = 1.0; gid
            // 3 gives 0. With total 5 all groups are in view and v stays 0.
            float v = total == 5 ? 0 : (gid - 3) * (1f/(total-5));
            srScrollView.horizontalScrollbar.value = v;
        }
    }

    void OnItemClick(int levelid)
    {
        if (OnLevelClick == null)
            return;
        OnLevelClick(levelid);
    }

    void OnScoreChanged(int levelid, int score)
    {
        for (int i = 0; i < LstItems.Count; i++)
        {
            // Only the first item with a matching level id is updated; the loop stops there.
            if (LstItems[i].Levelid == levelid)
            {
                LstItems[i].UpdateScore(score);
                return;
            }
        }
    }
    void OnGroupOpen(int groupid)
    {
        // Unlike score updates, every item in the group is opened.
        for (int i = 0; i < LstItems.Count; i++)
        {
            if (LstItems[i].Groupid == groupid)
            {
                LstItems[i].SetOpen(true);
            }
        }
    }
}
