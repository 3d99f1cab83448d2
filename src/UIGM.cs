/*
 * Lists the users in the room in a grid for the GM panel. On Start it stores itself in
 * NetWServer.Instance.UIGMManager and adds every user from RoomUserList, then repositions the grid
 * once. AddUser and RemoveUser keep DicItems, keyed by user ID, in step with the item objects
 * under Paren_Item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGM : MonoBehaviour
{
    public GameObject Pre_Item;
    public Transform Paren_Item;

    public UIButton UIBtn_Close;

    public Dictionary<int, UIGMItem> DicItems = new Dictionary<int, UIGMItem>();
    // Use this for initialization
    void Start()
    {
        NetWServer.Instance.UIGMManager = this;
        for (int i = 0; i < NetWServer.Instance.RoomUserList.Count; i++)
        {
            AddUser(NetWServer.Instance.RoomUserList[i], false);
        }
        Paren_Item.GetComponent<UIGrid>().repositionNow = true;

        EventDelegate.Set(UIBtn_Close.onClick, OnBtnClosePress);
    }

    public void AddUser(SUserBaseInfo user, bool isFlash = true)
    {
        // Null users, users whose isVirtual is not 0 and IDs already listed are skipped, so
        // repeated adds do not duplicate items.
        if (user != null && user.isVirtual==0 && DicItems.ContainsKey(user.uiUserID)==false)
        {
            GameObject itemObj=UnityEngine.Object.Instantiate(Pre_Item) as GameObject;
            itemObj.transform.parent = Paren_Item;
            itemObj.transform.localPosition = Vector3.zero;
            itemObj.transform.localScale = Vector3.one;
            itemObj.SetActive(true);

            UIGMItem uiItem = itemObj.GetComponent<UIGMItem>();
            uiItem.User = user;
            uiItem.ShowInfo();
            DicItems.Add(user.uiUserID, uiItem);
        }
        // Start passes false so the grid is repositioned once after the loop rather than after
        // each user; the reposition still runs when the user was skipped.
        if (isFlash)
        {
            Paren_Item.GetComponent<UIGrid>().repositionNow = true;
        }
    }

    public void RemoveUser(SUserBaseInfo user)
    {
        // Unknown or null users are ignored; otherwise the item object is destroyed, its key
        // removed and the grid repositioned.
        if (user!=null && DicItems.ContainsKey(user.uiUserID))
        {
            UnityEngine.Object.Destroy(DicItems[user.uiUserID].gameObject);
            DicItems.Remove(user.uiUserID);
            Paren_Item.GetComponent<UIGrid>().repositionNow = true;
        }
    }

    void OnBtnClosePress()
    {
        Loading.Instance.DestroyGameObject(base.gameObject);
    }
}
