/*
 * Fills the five header textures for a game from the Resources folder and clears them again.
 */
using UnityEngine;

public class UIRoomJT : MonoBehaviour
{
	#region Public Vars

	public UITexture UITexture_Middle;
	public UITexture UITexture_Left;
	public UITexture UITexture_Right;
	public UITexture UITexture_BlurLeft;
	public UITexture UITexture_BlurRight;

	#endregion

	#region Function

	#region UGUI Function

	// Use this for initialization
	void Start()
	{

	}
	#endregion

	/// <summary>
	/// 显示信息
	/// </summary>
	/// <param name="gameID"></param>
	public void ShowInfo(uint gameID)
	{
		// The game ID is first mapped to a resource ID. The paths are "Image/Room/{id}_Middle",
		// "_Left" and "_Right", and both blur panels share "_Blur". A missing asset leaves that
		// texture null.
		uint showID = CommonManager.GetResourcesGameID(gameID);
		UITexture_Middle.mainTexture = Resources.Load("Image/Room/" + showID + "_Middle") as Texture;
		UITexture_Left.mainTexture = Resources.Load("Image/Room/" + showID + "_Left") as Texture;
		UITexture_Right.mainTexture = Resources.Load("Image/Room/" + showID + "_Right") as Texture;
		UITexture_BlurLeft.mainTexture = Resources.Load("Image/Room/" + showID + "_Blur") as Texture;
		UITexture_BlurRight.mainTexture = Resources.Load("Image/Room/" + showID + "_Blur") as Texture;
	}

	/// <summary>
	/// 销毁对象
	/// </summary>
	public void DestroyObjs()
	{
		// Drops every reference so that a later Resources.UnloadUnusedAssets can release the
		// textures.
		UITexture_Middle.mainTexture = null;
		UITexture_Left.mainTexture = null;
		UITexture_Right.mainTexture = null;
		UITexture_BlurLeft.mainTexture = null;
		UITexture_BlurRight.mainTexture = null;
	}
	#endregion
}
