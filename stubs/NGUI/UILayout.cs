// Stands in for NGUI's layout helpers: UIScrollView, UIGrid, UITable and UISpriteAnimation.
// Positions are local positions only; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    /// <summary>Scrolls back to the start; with nothing drawn there is nothing to move.</summary>
    public void ResetPosition() { }
}

public class UIGrid : UIWidgetContainer
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    /// <summary>Cells per row; 0 puts every cell on one row.</summary>
    public int maxPerLine;
    public bool sorted;
    public bool hideInactive = true;
    /// <summary>Set to lay the children out again in the next Update.</summary>
    public bool repositionNow;

    protected virtual void Start() { Reposition(); }

    protected virtual void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    /// <summary>Puts the children on the grid, row by row, by local position.</summary>
    public void Reposition()
    {
        var cells = new List<Transform>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (!hideInactive || t.gameObject.activeInHierarchy) cells.Add(t);
        }
        if (sorted) cells.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        for (int i = 0; i < cells.Count; ++i)
        {
            int x = maxPerLine > 0 ? i % maxPerLine : i, y = maxPerLine > 0 ? i / maxPerLine : 0;
            cells[i].localPosition = new Vector3(cellWidth * x, -cellHeight * y, cells[i].localPosition.z);
        }
    }
}

public class UITable : UIWidgetContainer
{
    /// <summary>Children per row; 0 puts each child on its own row.</summary>
    public int columns;
    public bool repositionNow;

    protected virtual void Start() { Reposition(); }

    protected virtual void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    /// <summary>Stacks the active children top-down, each row as high as its tallest widget.</summary>
    public void Reposition()
    {
        float x = 0f, y = 0f, rowHeight = 0f;
        int col = 0;
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (!t.gameObject.activeInHierarchy) continue;
            UIWidget w = t.GetComponent<UIWidget>();
            t.localPosition = new Vector3(x, y, t.localPosition.z);
            rowHeight = System.Math.Max(rowHeight, w != null ? w.height : 0);
            x += w != null ? w.width : 0;
            if (columns <= 0 || ++col >= columns) { y -= rowHeight; x = 0f; rowHeight = 0f; col = 0; }
        }
    }
}

public class UISpriteAnimation : MonoBehaviour
{
    /// <summary>Frame count; NGUI counts the atlas sprites named namePrefix*, here it is set with the view.</summary>
    public int frames;
    public int framesPerSecond = 30;
    public string namePrefix = "";
    public bool loop = true;

    UISprite mSprite;
    float mDelta;
    int mIndex;
    bool mActive = true;

    protected virtual void Start() { mSprite = GetComponent<UISprite>(); }

    protected virtual void Update()
    {
        if (!mActive || frames <= 1 || framesPerSecond <= 0) return;
        mDelta += Time.deltaTime;
        float rate = 1f / framesPerSecond;
        if (mDelta < rate) return;
        mDelta -= rate;
        if (++mIndex >= frames) { mIndex = 0; mActive = loop; }
        if (mActive) ShowFrame();
    }

    /// <summary>Starts again from the first frame.</summary>
    public void ResetToBeginning()
    {
        mActive = true;
        mIndex = 0;
        mDelta = 0f;
        ShowFrame();
    }

    void ShowFrame()
    {
        if (mSprite == null) mSprite = GetComponent<UISprite>();
        if (mSprite != null) mSprite.spriteName = namePrefix + (mIndex + 1);
    }
}
