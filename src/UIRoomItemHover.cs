/*
 * Shows Obj_Light while the pointer hovers and turns it off each time the object is enabled.
 */
using UnityEngine;

public class UIRoomItemHover : MonoBehaviour
{
	#region Public Vars

	/// <summary>
	/// 灯光效果
	/// </summary>
	public GameObject Obj_Light;

	#endregion

	#region Function

	#region UGUI Function

	// Use this for initialization
	void Start()
	{

	}

	void OnHover(bool isHover)
	{
		Obj_Light.SetActive(isHover);
	}


	void OnEnable()
	{
		OnHover(false);
	}
	#endregion

	#endregion
}
