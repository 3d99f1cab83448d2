/*
 * List row for a saved account. Clicking fills the login account field and toggles the list, and
 * hover state from both the row and its delete child decides whether the delete icon shows.
 */
using UnityEngine;

/// <summary>
/// 本地保存的已登录过的账户item。
/// </summary>
public class UIUserNameItem : MonoBehaviour
{
    public UILabel UILbl_UserName;//用户名
    public GameObject Obj_Delete;//删除组件     

    [System.NonSerialized]
    public UIHallLogin HallLoginManager;
    [System.NonSerialized]
    public UIUserNameDelete UIDeleteItem;
    [System.NonSerialized]
    public bool IsHover;
    void Start()
    {
        UIDeleteItem = Obj_Delete.GetComponent<UIUserNameDelete>();
        UIDeleteItem.UIUserNameManager = this;
        UIDeleteItem.UISprite_Delete.enabled = false;
    }

    void OnClick()
    {
        HallLoginManager.SetAcount(UILbl_UserName.text);
        HallLoginManager.OnBtnShowUserNameList();
    }

    void OnHover(bool isOver)
    {
        IsHover = isOver;
        OnHoverControl(UIDeleteItem.IsHover);
    }
    public void OnHoverControl(bool isOver)
    {

        // The icon stays visible while the pointer is over either the row or its delete child, so
        // moving onto the icon does not hide it.
        if (IsHover || isOver)
        {
            UIDeleteItem.UISprite_Delete.enabled = true;
        }
        else
        {
            UIDeleteItem.UISprite_Delete.enabled = false;
        }
    }



}
