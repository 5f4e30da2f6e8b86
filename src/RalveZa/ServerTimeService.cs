/*
 * Tracks the millisecond offset between the device clock and the server clock, and the getters add
 * it to the local clock. SetServerTime sets the offset directly from one server timestamp.
 * SyncServerTime adds an estimate from a timed round trip to a short history and sets the offset
 * to that history's median, so a single outlier moves it little.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalveZa {
    public class ServerTimeService : IServerTimeService {

        private long serverTimeOffset;
        private long serverTimeDiffThreshold = 30000L; //30sek
        private List<long> setupServerTimeOffsets = new List<long> ();

        public ServerTimeService () {}
        
        public void SetServerTime (long serverTime) {
            serverTimeOffset = serverTime - GetCurrentTimeSinceEpoch ();
        }

        public long GetServerTimeSinceEpoch () {
            return GetCurrentTimeSinceEpoch () + serverTimeOffset;
        }

	    private long GetCurrentTimeSinceEpoch(){
            return (long)(DateTime.Now - DateTimeUtil.epoch).TotalMilliseconds;
        }

        public DateTime GetServerTime () {
            return DateTime.Now.AddMilliseconds (serverTimeOffset);
        }

        /// <summary>
        /// Samples only the first item tagged as server time, reading its quantity as server
        /// milliseconds taken halfway through the call. With start and end 400 ms apart the delay
        /// is 200, so quantity 1,000,000 and local time 999,000 give an offset of 1,200.
        /// </summary>
        public void SyncServerTime (DateTime startTime, DateTime endTime, List<ItemVO> items) {
            if (items == null || items.Count == 0) {
                return;
            }

            // Keeps the history at 11 entries or fewer: at 11, the oldest four are dropped before
            // the new sample is added.
            if (setupServerTimeOffsets.Count >= 11) {
                setupServerTimeOffsets.RemoveRange (0, 4);
            }

            foreach (ItemVO item in items) {
                if (item.tag_ids.Contains (ItemType.SERVER_TIME.id)) {
                    long approximatedDelay = (long)((endTime - startTime).TotalMilliseconds / 2d);
                    long guessedOffset = item.quantity + approximatedDelay - GetCurrentTimeSinceEpoch();

                    // Min() and Max() give the lowest and highest kept values; the list itself
                    // stays in arrival order. A sample more than 30 s outside that range
                    // starts the history over.
                    if (setupServerTimeOffsets.Count > 0) {
                        if (guessedOffset > setupServerTimeOffsets.Max() + serverTimeDiffThreshold ||
                            guessedOffset < setupServerTimeOffsets.Min() - serverTimeDiffThreshold) {
                            
                            //seems user changed the time on his phone, reset the array
                            setupServerTimeOffsets.Clear();
                            setupServerTimeOffsets.Add(guessedOffset);
                            // The median step below then replaces this value with the single
                            // stored sample.
                            SetServerTime (item.quantity);
                            break;
                        }
                    }
                    
                    setupServerTimeOffsets.Add (guessedOffset);
                    break;
                }
            }

            if (setupServerTimeOffsets.Count == 0) {
                return;
            }

            List<long> sortedOffsets = new List<long> (setupServerTimeOffsets);
            if (sortedOffsets.Count > 1) {
                sortedOffsets.Sort ();
            }
            // For an even count this picks the lower middle value, for example index 3 of 8.
            long medianOffset = sortedOffsets [(sortedOffsets.Count - 1) / 2];
            serverTimeOffset = medianOffset;
        }
    }
}
