/*
 * Keeps matches keyed by match_id and applies server updates to them. Each add and each accepted
 * replacement is announced through the match operation signal. An update for a known match is
 * accepted only if its update_sequence is not lower than the stored one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalveZa
{
	public class MatchCollection : System.Collections.ObjectModel.KeyedCollection<string, MatchVO>
	{
		MatchOperationSignal matchOperationSignal;

		public MatchCollection(MatchOperationSignal signal)
		{
			matchOperationSignal = signal;
		}

		protected override string GetKeyForItem(MatchVO item)
		{
			return item.match_id;
		}

		/// <summary>
		/// Treats matchesToUpdate as the full current set: stored matches missing from it are
		/// removed without any signal, then each listed match is added or updated.
		/// </summary>
		public void RemoveAndUpdate(List<MatchVO> matchesToUpdate)
        {
			// Keys are copied to a list first, because removing while enumerating the live
			// collection would throw (its dictionary stands only once a match was added).
			var matchIds = this.Select(match => match.match_id).ToList();

			foreach (var key in matchIds)
			{
				var matchMissing = matchesToUpdate.Find(m => m.match_id == key) == null;
				if (matchMissing)
				{
					this.Remove(key);
				}
			}

			Update(matchesToUpdate);
        }

		public void Update(MatchVO matchesToUpdate)
        {
			UpdateMatch(matchesToUpdate);
        }

		public void Update(List<MatchVO> matchesToUpdate)
		{
			foreach (MatchVO m in matchesToUpdate)
			{
				UpdateMatch(m);
			}
		}

		private void UpdateMatch(MatchVO matchToUpdate)
		{
			if (this.Contains(matchToUpdate.match_id))
			{
				MatchVO currentMatch = this[matchToUpdate.match_id];

				// Equal sequences count as newer: a stored sequence of 5 with an incoming 5 is
				// replaced, while an incoming 4 is ignored.
				if (Object.ReferenceEquals(currentMatch, matchToUpdate))
				{
					Logger.Warn("Attempt to update match with same reference.");
				}
				else if (currentMatch.update_sequence > matchToUpdate.update_sequence)
				{
					Logger.Warn(string.Format("{0} New match is older than existing {1} > {2}. Ignoring update.",
						matchToUpdate.match_id, currentMatch.update_sequence, matchToUpdate.update_sequence));
				}
				else
				{
					// Remove followed by Add moves the replacement to the end of the collection's
					// order, which is the order GetMatches returns.
					this.Remove(currentMatch);
					this.Add(matchToUpdate);

					matchOperationSignal.Dispatch(OperationType.UPDATE, matchToUpdate);
				}
			}
			else
			{
				this.Add(matchToUpdate);

				matchOperationSignal.Dispatch(OperationType.ADD, matchToUpdate);
			}
		}

		/// <summary>
		/// Returns a new list, so callers that change it do not change the collection.
		/// </summary>
		public List<MatchVO> GetMatches()
		{
			return Items.ToList();
		}
	}
}
