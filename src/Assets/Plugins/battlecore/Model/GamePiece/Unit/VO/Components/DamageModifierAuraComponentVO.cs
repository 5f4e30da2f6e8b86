namespace Assets.Plugins.battlecore.Model.GamePiece.Unit.VO.Components
{
    /// <summary>
    /// Empty class in its own namespace. The converter builds the one in namespace RalveZa.
    /// </summary>
    class DamageModifierAuraComponentVO
    {
    }
}
