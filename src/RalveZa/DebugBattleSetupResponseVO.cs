/*
 * Reply to DebugBattleSetupRequestVO, adding no fields to NetworkResponseVO.
 */
namespace RalveZa
{
    public class DebugBattleSetupResponseVO : NetworkResponseVO
    {
    }
}
