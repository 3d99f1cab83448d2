/// <summary>
/// One prop in the user's bag. propInfo is the matching shop entry and stays null until something
/// sets it.
/// </summary>
public class PropBagInfo
{
    public int dwUserID;          //用户ID
    public int nPropID;                        //道具ID
    public int nHoldCount;                     //保存数　(可能会出现负数的应用情况，为此应屏蔽负数情况)
    public string szPropName;                   //道具交易名称
    public int attribAction;                   //道具作用属性 
    public int attribValue;                    //道具属性数值
    public int dwCost;                         //道具价格
    public int dwPresentGold;                  //系统赠送的用户金币数
    public int nIPC;                           //道具冷却时间
    public long tmInvalid;                      //道具生命期 (0为无限)
    public byte byUseFlag;                     //0为不可赠送,1为可赠送
    public byte byPropType;					   //是否为特殊道具
    public int iPropSex;						//性别要求
    public PropInfo propInfo;

    public PropBagInfo() { }
}
