// Stands in for NGUI's drawn elements: UIRect, UIWidget, UISprite, UITexture, UILabel and UIPanel.
// Nothing is drawn; each keeps the state the code sets and shows it through ShowState.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    [SerializeField] float mAlpha = 1f;

    public virtual float alpha { get { return mAlpha; } set { mAlpha = System.Math.Clamp(value, 0f, 1f); } }
}

public class UIWidget : UIRect
{
    public Color color = new Color(1f, 1f, 1f);
    public int depth;
    public int width = 100;
    public int height = 100;

    /// <summary>Sizes the widget to its content; there is no content size here, so it keeps its size.</summary>
    public virtual void MakePixelPerfect() { }
}

public abstract class UIBasicSprite : UIWidget { }

public class UISprite : UIBasicSprite
{
    public string spriteName;

    public override string ShowState() => string.IsNullOrEmpty(spriteName) ? null : "sprite=" + spriteName;
}

public class UITexture : UIBasicSprite
{
    [SerializeField] Texture mTexture;

    public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }

    public override string ShowState() => mainTexture != null ? "texture=" + mainTexture.name : null;
}

public class UILabel : UIWidget
{
    public string text = "";
    public int fontSize = 16;

    public override string ShowState() => "\"" + text + "\"";
}

public class UIPanel : UIRect
{
    public Vector2 clipOffset;
}
