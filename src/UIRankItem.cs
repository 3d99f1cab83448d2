/*
 * A rank row that copies one sOneCoopRank entry into its labels and picks its background by the
 * parity of the rank number.
 */
using UnityEngine;
using Britetro.ServiceSDK.Data;

public class UIRankItem : MonoBehaviour {

    public UILabel UILbl_NickName;
    public UILabel UILbl_Money;
    public UILabel UILbl_Rank;

    public UILabel UILbl_Sing;

    public UISprite UISprite_BG;

    // Use this for initialization
	void Start () {
	
	}

    public void Init()
    {

    }

    public void SetData(sOneCoopRank data)
    {
        UILbl_NickName.text = data.szRankName;
        UILbl_Money.text = data.iRankMoney.ToString();
        UILbl_Rank.text = data.iRankNum.ToString();

        UILbl_Sing.text = data.szRankSign;

        if(data.iRankNum % 2 == 1)
        {
            UISprite_BG.spriteName = "UI_Rank_Line_1";
        }else
			UISprite_BG.spriteName = "UI_Rank_Line_2";
    }
}
