/*
 * A memberless type, used as the type of PlayerStateVO.sparkData.
 */
#region


#endregion

namespace RalveZa
{
    public class SparkMatchDataVO
    {
    }
}
