using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Provides Global handling of graphics options
    /// </summary>
    public interface IGraphicsOptionsService
    {
        /// <summary>
        /// Initializes the quality settings based on device.
        /// </summary>
        void InitQualitySettingsBasedOnDevice();
        /// <summary>
        /// Sets the Animation Speed
        /// </summary>
        /// <param name="active">If set to <c>true</c> active.</param>
        void SetFastAnim (bool active, bool saveSetting = false, GameObject root = null);

        /// <summary>
        /// Sets the Simple Graphics option
        /// </summary>
        /// <param name="active">If set to <c>true</c> active.</param>
        void SetSimpleGraphics(bool active, bool saveSetting = false, GameObject root = null);

        /// <summary>
        /// Sets the Battery Save Option
        /// </summary>
        /// <param name="active">If set to <c>true</c> active.</param>
        void SetBatterySave (bool active, bool saveSetting = false);

        /// <summary>
        ///  Sets the Low Resolution
        /// </summary>
        /// <param name="active">If set to <c>true</c> active.</param>
        void SetLowRes (bool active, bool saveSetting = false);

        /// <summary>
        /// Sets Bloom
        /// </summary>
        /// <param name="active">If set to <c>true</c> active.</param>
        void SetBloom (bool active, bool saveSetting = false);

        /// <summary>
        /// Applies settings to a unit
        /// </summary>
        /// <param name="unit">Unit.</param>
        void SetOptionsForUnit(GameObject unit);

        /// <summary>
        /// Retrieves the state of a particular option
        /// </summary>
        /// <returns><c>true</c>, if graphics option active was ised, <c>false</c> otherwise.</returns>
        /// <param name="key">Key.</param>
        bool IsGraphicsOptionActive (string key);


        /// <summary>
        /// Re-Applies saved settings, usually called when scene is loaded to re-apply settings
        /// </summary>
        void ApplyCurrentlySavedSettings ();

        /// <summary>
        /// Loads all settings to defaults = false, low texture quality, low res etc.
        /// </summary>
        void ResetAllSettings ();
    }
}

namespace RalveZa
{
    /// <summary>
    /// Implemented by views that can show a highlight; callers toggle it on and off rather than
    /// owning its visual state.
    /// </summary>
    public interface IHighlightable
    {
        /// <summary>
        /// Sets the highlight active.
        /// </summary>
        /// <param name="active">If set to <c>true</c> active.</param>
        void SetHighlightActive(bool active);
    }
}
