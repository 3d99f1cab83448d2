/*
 * Forwards NGUI click and hover events to its UIGameItem, keeping the hover flag that tile reads
 * after a move.
 */
using UnityEngine;

public class UIGameItemHover : MonoBehaviour {

    public UIGameItem GameItemManager;

    [System.NonSerialized]
    public bool       IsHover;

    void Start()
    {

    }

    void OnClick()
    {
        GameItemManager.OnBtnClick();
    }

    void OnHover(bool isOver)
    {
        IsHover = isOver;
        GameItemManager.OnItemHover(isOver);
    }
}
