// Stand-in for NGUI's UIBasicSprite: the base of sprites and textures, with their flip and fill.
public abstract class UIBasicSprite : UIWidget
{
    public enum Flip
    {
        Nothing,
        Horizontally,
        Vertically,
        Both
    }

    public Flip flip = Flip.Nothing;
    public bool invert;

    private float mFillAmount = 1f;

    public float fillAmount
    {
        get { return mFillAmount; }
        set
        {
            mFillAmount = UnityEngine.Mathf.Clamp01(value);
            MarkAsChanged();
        }
    }
}
