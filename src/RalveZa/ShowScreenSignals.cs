/*
 * Declares StrangeIoC signals for showing screens. Some carry nothing, while others pass a
 * ShopStartPosition, puzzle mission state, an ItemVO, a MatchVO, or a string with a long.
 */
using strange.extensions.signal.impl;

namespace RalveZa
{
    public class ShowHomeSignal : Signal { }

    public class ShowCustomizeSignal : Signal { }

    public class ShowGachaOpenSignal : Signal { }

	public class ShowShopSignal : Signal<ShopStartPosition> { }

	public class ShowPuzzleMatchSignal : Signal<PuzzleMissionStateData> { }

	public class ShowGachaCardRevealSignal : Signal<ItemVO> { }

	public class ShowSuperPowersSetupSignal : Signal { }

	public class ShowMatchmakerNotificationSignal : Signal<string, long> { }

	public class ShowDirectInviteNotificationSignal : Signal<MatchVO> { }
}
