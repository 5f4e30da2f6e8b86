/*
 * Runs a turn's commands in playback mode, one after another. The commands come either from a
 * given list or from the list the AI returns when it finishes thinking. BeginPlayback clears the
 * queue and marks playback. PlayCommands queues the commands and starts the coroutine. EndPlayback
 * restores the default executor mode and dispatches the completion signal. CancelPlayback stops
 * the AI and the coroutine, then executes every command still queued straight away with the
 * executor mode Off.
 */
using System.Collections;
using System.Collections.Generic;
using RalveZa.Spark;
using strange.extensions.mediation.impl;

namespace RalveZa
{
    /// <summary>
    /// Plays a turn's stored commands one after the other with their playback visuals; a stored AI
    /// turn that was never processed is first thought again by the AI. A skip runs what is left
    /// at once, without visuals.
    /// </summary>
    public class PlaybackController : View, IPlaybackController
    {
        [Inject]
        public IPlayerCommandService playerCommandService { get; set; }

        [Inject]
        public ISparkAgentService spark { get; set; }

        [Inject]
        public NonPlayerControllerStartedSignal nonPlayerControllerStartedSignal { get; set; }

        [Inject]
        public AllPlaybackCommandsCompleteSignal allPlaybackCommandsCompleteSignal { get; set; }

        public bool isSkipQueried { get; private set; }

        public bool isPlayback { get; private set; }

        private readonly Queue<IPlayerCommand> pendingCommands = new Queue<IPlayerCommand>();
        private IEnumerator playbackRoutine;

        public void StartPlayback(List<IPlayerCommand> playerCommands)
        {
            BeginPlayback();
            PlayCommands(playerCommands);
        }

        public void StartAiPlayback(PlayerStateModel player, MatchModel match)
        {
            BeginPlayback();
            // The AI hands its commands to PlayCommands as a callback. If playback has already
            // been cancelled or ended when they arrive, PlayCommands drops them.
            spark.Think(player, match, PlayCommands);
        }

        public void CancelPlayback()
        {
            if (!isPlayback)
            {
                return;
            }
            // The flag is raised only while the synchronous skip runs and is lowered again after
            // EndPlayback, so code run by the skipped commands can read it.
            isSkipQueried = true;
            spark.StopAI();
            if (playbackRoutine != null)
            {
                StopCoroutine(playbackRoutine);
                playbackRoutine = null;
            }
            // The mode is set to Off before draining so the remaining commands run without
            // playback visuals. No completion callbacks are awaited here, because all of them
            // execute in this one call.
            playerCommandService.SetCommandExecutorMode(PlayerCommandExecutionMode.Off);
            while (pendingCommands.Count > 0)
            {
                playerCommandService.Execute(pendingCommands.Dequeue());
            }
            EndPlayback();
            isSkipQueried = false;
        }

        private void BeginPlayback()
        {
            pendingCommands.Clear();
            isSkipQueried = false;
            isPlayback = true;
            nonPlayerControllerStartedSignal.Dispatch();
        }

        private void PlayCommands(List<IPlayerCommand> playerCommands)
        {
            // Guards against a late AI answer arriving after a cancel.
            if (!isPlayback)
            {
                return;
            }
            foreach (IPlayerCommand command in playerCommands)
            {
                pendingCommands.Enqueue(command);
            }
            // Playback mode is set before the coroutine starts, so every command it executes runs
            // with playback visuals.
            playerCommandService.SetCommandExecutorMode(PlayerCommandExecutionMode.Playback);
            playbackRoutine = PlayPendingCommands();
            StartCoroutine(playbackRoutine);
        }

        /// <summary>
        /// Each command starts once the one before it has finished with its visuals.
        /// </summary>
        private IEnumerator PlayPendingCommands()
        {
            while (pendingCommands.Count > 0)
            {
                bool executed = false;
                // The callback sets the local flag. The loop then yields one frame at a time until
                // the command service calls back, and only then dequeues the next command.
                playerCommandService.Execute(pendingCommands.Dequeue(), (command) => executed = true);
                while (!executed)
                {
                    yield return null;
                }
            }
            // The routine clears its own handle as it finishes, so no finished routine is left
            // stored.
            playbackRoutine = null;
            EndPlayback();
        }

        private void EndPlayback()
        {
            isPlayback = false;
            playerCommandService.SetCommandExecutorMode(PlayerCommandExecutionMode.Default);
            allPlaybackCommandsCompleteSignal.Dispatch();
        }
    }
}
