using UnityEngine;

namespace RalveZa
{
public class MatchHudService : MonoBehaviour, IMatchHudService
{
    [Inject]
    public IMatchGridService gridService { get; set; }
    [Inject]
    public IMatchCameraService cameraService { get; set; }

    [SerializeField]
    private UIRoot _hudUIRoot;
    public UIRoot hudUIRoot { get { return _hudUIRoot; } }

    private MatchHudView _hudView;

    public MatchHudView hudView
    {
        get
        {
            // The view is looked up once and cached. A destroyed view compares equal to null in
            // Unity, so it is looked up again.
            if (_hudView == null)
            {
                _hudView = UIPrefabDataBase.ViewByViewId(ViewId.MATCHHUD).view.GetComponent<MatchHudView>();
            }

            return _hudView;
        }
    }

    public UICamera hudUICamera { get { return UISceneRoot.instance.uiCamera; } }

    /// <summary>
    /// Maps a tile to HUD-local space by going tile to world, then to screen through the match
    /// camera, then to world through the HUD camera, and finally into the UI root's local space.
    /// </summary>
    public Vector3 CalcHudLocalPositionFromTilePosition(Point2 tilePosition)
    {
        //first we want to get the worldPosition of the tile
        Vector3 worldPosition = gridService.TileToWorld(tilePosition);

        //next we want to convert the world position, into a screen space position
        Vector3 screenSpace = cameraService.matchCamera.WorldToScreenPoint(worldPosition);

        //next we want to convert that from screen space into the position the hud camera is looking at
        Vector3 worldSpaceOfHudCamera = hudUICamera.GetComponent<Camera>().ScreenToWorldPoint(screenSpace);

        //now we want the converion of that world space into the position in the hud
        Vector3 hudSpace = hudUIRoot.transform.InverseTransformPoint(worldSpaceOfHudCamera);
        // A fixed z keeps the element on the same depth whatever the tile, so only x and y follow
        // the board.
        hudSpace.z = -30f; //just move it forward a bit

        return hudSpace;
    }
}
}
