/*
 * Declares StrangeIoC signals for the spotlight overlay and the parameter classes they pass. The
 * marker parameter classes have only public fields and no constructor, so any field a sender
 * leaves unset keeps its default of false, 0 or null. The tile-move and lock-button parameters are
 * built through constructors instead. Every onComplete callback may therefore be null when it
 * reaches a listener.
 */
using System;
using strange.extensions.signal.impl;

namespace RalveZa {
	public class SpotlightOverlaySetVisibilitySignal : Signal<bool> {

	}

	public class SpotlightMoveToMarkerParams {
		public string markerId;
		public Action onComplete;
		public bool autoSizeToMarkerWidget;
		public int customSize;
		public bool usePlainMarker;
	}

	public class SpotlightOverlayOnMarkerSignal : Signal<SpotlightMoveToMarkerParams> {

	}

	public class SpotlightMoveToTileParams {
		public TileModel tile { get; private set; }
		public bool usePlainMarker;

		public Action onComplete { get; private set; }

		/// <summary>
		/// isPlain sets the public usePlainMarker field. Unlike tile and onComplete, that field can
		/// still be reassigned after construction.
		/// </summary>
		public SpotlightMoveToTileParams(TileModel tile, bool isPlain, Action onComplete = null) {
			this.tile = tile;
			this.usePlainMarker = isPlain;
			this.onComplete = onComplete;
		}
	}

	public class SpotlightOverlayOnTileSignal : Signal<SpotlightMoveToTileParams> {

	}

	public class SpotlightHighlightMarkerParams {
		public string markerId;
		public Action onComplete;
		public float scaleFactor;
		public bool pulsate;
		public int direction;
		public bool showScrim;
		public bool useHand;
		public bool useArrow;
		public bool showGlow;
		public float arrowDistance;
	}

	public class SpotlightHighlightMarkerSignal : Signal<SpotlightHighlightMarkerParams> {

	}

	/// <summary>
	/// As with the marker variants, direction is a plain int, and an unset onComplete stays null.
	/// </summary>
	public class SpotlightHighlightTileParams {
		public TileModel tile;
		public bool showScrim;
		public int direction;
		public Action onComplete;
	}

	public class SpotlightHighlightTileSignal : Signal<SpotlightHighlightTileParams> {

	}

	public class SpotlightWarmUpHandsSignal : Signal {

	}


    public class SpotlightLockButtonParams {
        public string triggerId;
        public bool locked;
        public string lockText;

        public SpotlightLockButtonParams(string triggerId, bool locked, string lockText) {
            this.triggerId = triggerId;
            this.locked = locked;
            this.lockText = lockText;
        }
    }

    public class SpotlightLockButtonSignal : Signal<SpotlightLockButtonParams> {

    }
}
