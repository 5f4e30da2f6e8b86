/*
 * Declares StrangeIoC signal types for achievements. One passes an operation type with an
 * AchievementVO, one passes a claim response, and two carry nothing.
 */
using strange.extensions.signal.impl;

namespace RalveZa
{
    public class AchievementOperationSignal : Signal<AchievementOperationType, AchievementVO> { }

    public class AchievementAddedOnNotificationSignal : Signal { }

    public class ClaimAchievementResponseSignal : Signal<ClaimAchievementResponseVO> { }

    public class AchievementRefreshUISignal : Signal { }
}
