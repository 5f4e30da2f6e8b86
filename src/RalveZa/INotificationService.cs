using RalveZa;
using UnityEngine;

namespace RalveZa {
	/// <summary>
	/// Polls and manages match notifications while a loop is running.
	/// </summary>
	public interface INotificationService
	{
        /// <summary>
        /// This will allow the notification loop to be started so that if the player is on
        /// any View, that requires notifications, it will be receiving notifications during the specified time intervals
        /// </summary>
        void StartNotificationLoop();


        /// <summary>
        /// This will stop the notification loop
        /// </summary>
        void PauseNotificationLoop();

        /// <summary>
        /// This method allows other objects in the system to separately inform the service
        /// that a match needs to have all its old notifications removed. 
        /// Currently used in 
        ///  - PVPMatchView.onYouWonOKButtonClickSignal
        ///  - PVPMatchView.SetActiveMatchId
        /// </summary>
        /// <param name="match">Match.</param>
		void RemoveNotificationsForMatch(MatchVO match);

        ///<summary>
        /// Send a push notification to a particular enemy and receive a callback as to whether that person is online or not
        /// This is used to send a notification to an opponent that they need to play their turn asap
        /// </summary>
        /// <param name="matchId">The match ID to nudge the player about</param>

        void SendNudgePushNotification(string matchId, NudgeHandler onNudgeHandler);

        /// <summary>
        /// Tell the backend to push any queued notifications immediately
        /// </summary>
        void ForceNotificationPull();
    }
}
