// Stand-in for EZ GUI / SpriteManager 2 (Above and Beyond Software): sprites and SpriteText, held as plain values (nothing is drawn).
using UnityEngine;

public interface IUseCamera
{
    Camera RenderCamera { get; set; }
}

public class TextureAnim
{
    public string name;
}

public abstract class SpriteRoot : MonoBehaviour, IUseCamera
{
    public Camera renderCamera;
    public float width;
    public float height;

    protected bool m_started;
    private Color color = Color.white;
    private bool hidden;

    public Camera RenderCamera
    {
        get { return renderCamera; }
        set { renderCamera = value; }
    }

    public Color Color
    {
        get { return color; }
        set { color = value; }
    }

    protected virtual void Awake()
    {
    }

    public virtual void Start()
    {
        m_started = true;
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    public void Hide(bool tf)
    {
        hidden = tf;
        if (renderer != null)
        {
            renderer.enabled = !tf;
        }
    }

    public bool IsHidden()
    {
        return hidden;
    }

    /// <summary>
    /// This stub only stores the size, whereas SpriteManager 2 also resizes the sprite's mesh.
    /// </summary>
    public void SetSize(float width, float height)
    {
        this.width = width;
        this.height = height;
    }
}

public abstract class SpriteBase : SpriteRoot
{
    private Texture2D texture;

    public Texture2D Texture
    {
        get { return texture; }
    }

    public void SetTexture(Texture2D tex)
    {
        texture = tex;
    }
}

public class SimpleSprite : SpriteBase
{
    public Vector2 lowerLeftPixel;
    public Vector2 pixelDimensions;

    public void Setup(float w, float h, Vector2 lowerleftPixel, Vector2 pixeldimensions)
    {
        SetSize(w, h);
        lowerLeftPixel = lowerleftPixel;
        pixelDimensions = pixeldimensions;
    }

    public void InitUVs()
    {
        // UVs only matter for drawing; the pixel rectangle set by Setup is all the stand-in keeps.
    }
}

public abstract class AutoSpriteBase : SpriteBase
{
    private int curAnimIndex = -1;
    private int curFrame;
    private bool animating;
    private int stateIndex;

    private TextureAnim[] states = new TextureAnim[0];

    public virtual TextureAnim[] States
    {
        get { return states; }
        set { states = value; }
    }

    public int CurAnimIndex
    {
        get { return curAnimIndex; }
    }

    public int CurFrame
    {
        get { return curFrame; }
    }

    public bool IsAnimating()
    {
        return animating;
    }

    public int StateIndex
    {
        get { return stateIndex; }
    }

    /// <summary>
    /// This stub only records the animation and resets to frame 0, and nothing here ever advances
    /// curFrame; SpriteManager 2 steps through frames at the animation's frame rate.
    /// </summary>
    public void PlayAnim(int index)
    {
        curAnimIndex = index;
        curFrame = 0;
        animating = true;
    }

    public void DoAnim(int index)
    {
        // Stock behaviour: a running animation with this index keeps going, otherwise it starts.
        if (animating && curAnimIndex == index)
        {
            return;
        }
        PlayAnim(index);
    }

    public void StopAnim()
    {
        animating = false;
    }

    public void SetFrame(int anim, int frame)
    {
        curAnimIndex = anim;
        curFrame = frame;
        animating = false;
    }

    public virtual void SetState(int index)
    {
        stateIndex = index;
        SetFrame(index, 0);
    }
}

public class PackedSprite : AutoSpriteBase
{
}

public class SpriteText : MonoBehaviour, IUseCamera
{
    public enum Anchor_Pos
    {
        Upper_Left,
        Upper_Center,
        Lower_Center
    }

    public string text = "";
    public float maxWidth;
    public float characterSize = 1f;
    public Anchor_Pos anchor;
    public Camera renderCamera;

    public string Text
    {
        get { return text; }
        set { text = value; }
    }

    public Anchor_Pos Anchor
    {
        get { return anchor; }
        set { anchor = value; }
    }

    public Camera RenderCamera
    {
        get { return renderCamera; }
        set { renderCamera = value; }
    }

    public void SetCharacterSize(float size)
    {
        characterSize = size;
    }

    protected virtual void OnDisable()
    {
    }
}
