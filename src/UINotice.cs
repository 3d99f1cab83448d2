/*
 * Fills the notice window from HallManager's image and word notice lists and handles its close and
 * return buttons. Each notice becomes an instantiated item under its own grid. Image items
 * download their picture in a coroutine run by this component, while word items fill their text at
 * once. The return button starts hidden; a word item shows it along with the detail label, and
 * pressing it swaps the detail back for the word list.
 */
using UnityEngine;

public class UINotice : MonoBehaviour {

    public Transform Parent_ImageNotice;
    public Transform Parent_WordNotice;

    public GameObject Pre_ImageItem;
    public GameObject Pre_NoteItem;
    public UILabel UILbl_WordNoticeDetail;

    public UIButton UIBtn_Close;

    public UIButton UIBtn_Return;

	void Start () {

        EventDelegate.Set(UIBtn_Close.onClick, OnBtnClose);
        EventDelegate.Set(UIBtn_Return.onClick, OnBtnReturn);

        // Stays hidden until a word item opens its detail view.
        UIBtn_Return.gameObject.SetActive(false);
        ShowNote();
	}

    void ShowNote()
    {
        for (int i = 0; i < HallManager.ImageNoticeList.Count; i++)
        {
            GameObject item = Instantiate(Pre_ImageItem) as GameObject;
            item.transform.parent = Parent_ImageNotice;
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
            item.SetActive(true);
            UINoticeItem itemObj = item.GetComponent<UINoticeItem>();
            itemObj.TheImageNotice = HallManager.ImageNoticeList[i];
            itemObj.NoticeManager = this;
            // The download coroutine runs on this component, so destroying the window stops
            // downloads still in progress. The grid is repositioned before the images arrive.
            StartCoroutine(itemObj.ShowImageNotice());
        }
        Parent_ImageNotice.GetComponent<UIGrid>().repositionNow = true;

        for (int i = 0; i < HallManager.WordNoticeList.Count; i++)
        {
            GameObject item = Instantiate(Pre_NoteItem) as GameObject;
            item.transform.parent = Parent_WordNotice;
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
            item.SetActive(true);
            UINoticeItem itemObj = item.GetComponent<UINoticeItem>();
            itemObj.TheWordNotice = HallManager.WordNoticeList[i];
            itemObj.NoticeManager = this;
            itemObj.ShowWordNotice();
        }
        Parent_WordNotice.GetComponent<UIGrid>().repositionNow = true;
    }

    void OnBtnClose()
    {
        // Closing destroys the window through Loading.Instance.
        Loading.Instance.DestroyGameObject(gameObject);
    }

    void OnBtnReturn()
    {
        UILbl_WordNoticeDetail.gameObject.SetActive(false);
        Parent_WordNotice.gameObject.SetActive(true);
        UIBtn_Return.gameObject.SetActive(false);
    }
}
