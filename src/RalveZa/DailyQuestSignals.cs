/*
 * Declares StrangeIoC signals for daily quests. They reuse AchievementVO and
 * ClaimAchievementResponseVO as payloads, and two of them carry nothing.
 */
using strange.extensions.signal.impl;

namespace RalveZa
{

    public class DailyQuestOperationSignal : Signal<DailyQuestOperationType, AchievementVO> { }

    public class DailyQuestRetrievalDoneSignal : Signal { }

    public class ClaimDailyQuestsResponseSignal : Signal<ClaimAchievementResponseVO> { }

    public class DailyQuestRefreshUISignal : Signal { }
}
