using strange.extensions.signal.impl;

namespace RalveZa {
    /**
     * Indicates the HQ is entering its presentation flow
     **/
    public class HqStartingSignal : Signal { }

    /**
     * Indicates the HQ has finished its presentation flow.
     **/
    public class HqPresentedSignal : Signal { }

    /**
     * Indicates the username view has finished its presentation flow.
     **/
    public class UserNameViewPresetnedSignal : Signal { }
}
