using UnityEngine;
/** Mimics this component's relative scaling and position within target, but changes UVRect instead of scale
 * Usually used to make a particular widget match another texture in position and scale on the screen (ex. an emblem)
 */ 
[RequireComponent(typeof(UITexture))]
[ExecuteInEditMode]
public class UVConstrainToUIRect : MonoBehaviour
{
    public UIRect target;
    public UITexture uiTexture { get; private set; }
    Rect _preexistingUVRect = new Rect ();

    void Awake()
    {
        uiTexture = GetComponent<UITexture>();
    }

    void OnEnable()
    {
        // Starts from the uvRect already on the texture, so an unchanged result is not written.
        this._preexistingUVRect = this.uiTexture.uvRect;
        this.UpdateFromLocalValues ();
    }

    void Start()
    {
        this.UpdateFromLocalValues ();
    }

    void Update()
    {
        this.UpdateFromLocalValues();
    }

    public void UpdateFromLocalValues ()
    {
        var sides = this.uiTexture.GetSides(this.transform);
        // Corners in GetSides order: left from [0], bottom from [3], right from [2], top from [1],
        // all in this transform's space.
        var localRect = Rect.MinMaxRect(sides [0].x, sides [3].y, sides [2].x, sides [1].y);

        // target must be assigned.
        var targetSides = this.target.GetSides(this.transform);
        var targetRect = Rect.MinMaxRect(targetSides [0].x, targetSides [3].y, targetSides [2].x, targetSides [1].y);

        // E.g. a widget 50 wide at x=25 inside a target 100 wide at x=0 gives a UV width of 0.5
        // and x of 0.25. A zero-size target yields infinite or NaN values.
        var relativeScale = new Vector2(localRect.width / targetRect.width, localRect.height / targetRect.height);
        var relativePosition = new Vector2((localRect.x - targetRect.x) / targetRect.width, (localRect.y - targetRect.y) / targetRect.height);

        var newRect = new Rect(relativePosition.x, relativePosition.y, relativeScale.x, relativeScale.y);
        // Assigns only on change, so unchanged frames leave uvRect alone.
        if (newRect != this._preexistingUVRect)
        {
            this.uiTexture.uvRect = this._preexistingUVRect = newRect;
        }
    }
}
