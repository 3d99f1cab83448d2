/*
 * Hall header panel. Start wires five buttons, ShowInfo fills the labels and head texture from an
 * SUserDetailInfo, and the head and info buttons switch the panel between two states by playing
 * one of two clips on this object's Animation component. The exchange and bank buttons instantiate
 * prefabs from Resources under Loading's second-level UI parent. The member button opens a web
 * page only when the config allows it.
 */
using UnityEngine;

/// <summary>
/// 用户信息界面。
/// </summary>
public class UIUserInfo : MonoBehaviour
{
    public UIButton UIBtn_DuiHuan;//兑换按钮
    public UIButton UIBtn_Bank;//银行按钮
    public UIButton UIBtn_Head;//头像按钮
    public UIButton UIBtn_Info;//个人信息按钮
    public UIButton UIBtn_Member;//会员中心


    public UILabel UILbl_NickName;//昵称标签
    public UILabel UILbl_YuanBao;//元宝标签 钻石
    public UILabel UILbl_Money;//财富 金币
    public UILabel UILbl_GuanJue;//官职
    public UILabel UILbl_ZengBi;//赠币
    public UILabel UILbl_Bank;//保险箱

    public GameObject Obj_UserInfo;//个人信息对象
    public AnimationClip AniClip_In;//个人信息状态动画
    public AnimationClip AniClip_Out;//头像状态动画

    public UITexture UITexture_Head;//头像



    void Start()
    {

        EventDelegate.Set(UIBtn_DuiHuan.onClick, OnBtnDuiHuan);
        EventDelegate.Set(UIBtn_Bank.onClick, OnBtnBank);
        EventDelegate.Set(UIBtn_Head.onClick, OnBtnHead);
        EventDelegate.Set(UIBtn_Info.onClick, OnBtnInfo);
        EventDelegate.Set(UIBtn_Member.onClick, OnBtnMemberCenter);

    }


    /// <summary>
    /// 显示头部信息
    /// </summary>
    public void ShowInfo(SUserDetailInfo user)
    {
        UILbl_NickName.text = user.szNickName;
        UILbl_YuanBao.text = user.iTreasure.ToString();
        UILbl_Money.text = user.iMoney.ToString();

        // The bank and gift labels may be unassigned in the prefab, and Unity's bool conversion of
        // the object skips them then.
        if (UILbl_Bank)
            UILbl_Bank.text = user.iBank.ToString();

        if (UILbl_ZengBi)
            UILbl_ZengBi.text = user.iTotalGiveMoney.ToString();

        // The head image is chosen by gender: a boy loads Image/Head/0_1, otherwise
        // Image/Head/0_0. A resource that is not a Texture becomes null through the as cast.
        UITexture_Head.mainTexture = Resources.Load("Image/Head/0_" + (user.bBoy ? "1" : "0")) as Texture;
    }


    void OnBtnHead()
    {
        Debug.Log(" 点击了头部按钮");
        // Clicks are ignored while any clip is playing, so the in and out transitions cannot
        // overlap. The clip is assigned first and then queued by its name.
        if (!GetComponent<Animation>().isPlaying)
        {
            GetComponent<Animation>().clip = AniClip_Out;
            GetComponent<Animation>().PlayQueued(GetComponent<Animation>().clip.name);
        }
    }
    //打开会员中心
    void OnBtnMemberCenter()
    {
        if (ConfigInfo.IsShowWebSite)
            CommonManager.OpenMemberWebUrl(ConfigInfo.URL_MEMBERCENTER);
    }

    void OnBtnInfo()
    {
        if (!GetComponent<Animation>().isPlaying)
        {
            GetComponent<Animation>().clip = AniClip_In;
            GetComponent<Animation>().PlayQueued(GetComponent<Animation>().clip.name);
        }
    }

    void OnBtnDuiHuan()
    {
        GameObject Duihuan = (GameObject)Instantiate(Resources.Load("Prefab/Hall/Hall_DH"));
        // Reparenting and then resetting local position and scale places the popup at the parent's
        // origin at unit scale.
        Duihuan.transform.parent = Loading.Instance.Parent_SecondUI;
        Duihuan.transform.localPosition = Vector3.zero;
        Duihuan.transform.localScale = Vector3.one;

    }


    void OnBtnBank()
    {
        GameObject Bank = (GameObject)Instantiate(Resources.Load("Prefab/Hall/Hall_Bank"));
        Bank.transform.parent = Loading.Instance.Parent_SecondUI;
        Bank.transform.localPosition = Vector3.zero;
        Bank.transform.localScale = Vector3.one;

    }




}
