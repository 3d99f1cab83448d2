using UnityEngine;
using System.Text;
using System.Collections.Generic;

/// <summary>
/// 删除用户组件。
/// </summary>
public class UIUserNameDelete : MonoBehaviour
{

    public UISprite UISprite_Delete;//删除标志

    [System.NonSerialized]
    public UIUserNameItem UIUserNameManager;
    [System.NonSerialized]
    public bool IsHover;
    void Start()
    {

    }

    void OnClick()
    {

        // The delete sprite is only enabled while hovered, so a click acts only on a visible
        // delete mark.
        if (UISprite_Delete.enabled)
        {
            // 删除指定用户名和密码
            HallManager.DicUserNamePwd.Remove(UIUserNameManager.UILbl_UserName.text);
            //重新拼接本地存储用户字符串
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> keyValue in HallManager.DicUserNamePwd)
	        {
		        // Stored format, encrypted when saved, is "name&password|" per entry with a trailing
		        // separator; an empty dictionary saves an empty list.
		        sb.Append(keyValue.Key+"&"+keyValue.Value+"|");
	        }        

            //保存拼接字符串
            PlayerPrefs.SetString(HallManager.Key_UserNamePWDList, CommonManager.Encrypt(sb.ToString()));
            //重绘列表
            UIUserNameManager.HallLoginManager.ShowUserNameList();
        }
    }

    void OnHover(bool isOver)
    {
        IsHover = isOver;
        // Forwarding lets the item keep the delete mark visible while the pointer moves from the
        // row onto the delete button.
        UIUserNameManager.OnHoverControl(isOver);
    }




}
