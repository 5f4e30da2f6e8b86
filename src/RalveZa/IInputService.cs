using System;
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Global input gate plus named input groups and one secondary filter; group state and filter
    /// are independent, so disabling a group leaves the filter in place.
    /// </summary>
    public interface IInputService
    {
        /// <summary>
        /// Singleton initialization function
        /// </summary>
        void Init();

        /// <summary>
        /// Set input to be ignored from this moment on (until SetInputState is called again)
        /// </summary>
        /// <param name="isEnabled">Set to true to enable all input. Set to false to ignore all input.</param>
        /// <param name="inputStateChanger">The ID of the feature that is requesting input state change</param>
        /// <param name="inputGroup">Name of input group to enable or to disable</param>
        void SetInputState(bool isEnabled, InputStateFlags inputStateChanger = InputStateFlags.Generic, string inputGroup = null);

        /// <summary>
        /// Get the state of the given input group (or null for generic input group)
        /// </summary>
        /// <param name="inputGroup">Name of a feature input group. Leave null for global input group.</param>
        /// <returns>True if the feature group is currently enabled</returns>
        bool GetInputState(string inputGroup = null);

        /// <summary>
        /// Add secondary input processing filter
        /// </summary>
        /// <param name="filter">Inputs will be sent to any GameObject that matches this predicate. (Only current filter will be updated.)</param>
        void SetInputFilter(Predicate<GameObject> filter);

        /// <summary>
        /// Clear secondary input processing filter
        /// </summary>
        /// <param name="filter">The filter to be cleared. If currently active filter doesn't match the given filter, nothing happens.</param>

        void ClearCurrentFilter(Predicate<GameObject> filter = null);
        /// <summary>
        /// Check if a filter is currently set as the input filter
        /// </summary>
        /// <returns>True if a filter is set</returns>
        bool IsFilterActive();

        /// <summary>
        /// Register a collection of MonoBehaviors for a given input group.
        /// <para/> That way, these MonoBehaviours can be turned on and off as needed.
        /// </summary>
        /// <param name="groupName">Group name</param>
        /// <param name="inputComponents">List of components to enable disable for group</param>
        void RegisterForInput(string groupName, MonoBehaviour[] inputComponents);

        /// <summary>
        /// Deregister a given group from input
        /// </summary>
        /// <param name="groupName">Group name</param>
        void DeregisterForInput(string groupName);

        /// <summary>
        /// Register a MonoBehavior to receive UI property changed events if the given property changes
        /// Register undoes any other pre-existing subscriptions
        /// </summary>
        void RegisterForGestures(GestureDetectable gestureDetectable);

        /// <summary>
        /// Remove a MonoBehavior from getting UI property changed events
        /// </summary>
        void DeregisterForGestures(GestureDetectable gestureDetectable);

        /// <summary>
        /// Release flying information data.
        /// </summary>
        /// <param name="data">Data.</param>
        void ReleaseInputData(InputMessageData data);
    }
}
