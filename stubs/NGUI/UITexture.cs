// Stand-in for NGUI's UITexture: a widget that shows a texture, or part of it (uvRect).
using UnityEngine;

public class UITexture : UIBasicSprite
{
    public Shader shader;
    public Material material;

    private Texture mTexture;
    private Rect mRect = new Rect(0f, 0f, 1f, 1f);

    public Texture mainTexture
    {
        get { return mTexture; }
        set
        {
            mTexture = value;
            MarkAsChanged();
        }
    }

    public Rect uvRect
    {
        get { return mRect; }
        set
        {
            mRect = value;
            MarkAsChanged();
        }
    }
}
