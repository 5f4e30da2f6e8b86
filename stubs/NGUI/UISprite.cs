// Stand-in for NGUI's UISprite: a widget that shows a named sprite of an atlas.
public class UISprite : UIBasicSprite
{
    public UIAtlas atlas;

    [UnityEngine.SerializeField] private string mSpriteName;

    public string spriteName
    {
        get { return mSpriteName; }
        set
        {
            mSpriteName = value;
            MarkAsChanged();
        }
    }
}
