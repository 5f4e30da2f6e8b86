/*
 * A seeded System.Random that records the range of every draw. A copy can then be rebuilt by
 * reseeding and replaying those draws, which leaves it at the same point in the sequence as the
 * original.
 */
using System;
using System.Collections.Generic;

namespace RalveZa {
	public class CloneableRandom
	{
		System.Random rand;
		List<RandomEntry> history;

		public CloneableRandom () {
			Init ((int) DateTime.Now.Ticks);
		}

		public CloneableRandom (int newSeed) {
			Init (newSeed);
		}

		public CloneableRandom (CloneableRandom otherRandom) {
			Init ( otherRandom.seed );
			// Replaying also appends each entry to this copy's history, so clones of this clone
			// replay the full sequence.
			foreach (RandomEntry re in otherRandom.history) {
				Next (re);
			}
		}

		public int seed {
			get;
			private set;
		}

		private void Init (int newSeed) {
			seed = newSeed;
			rand = new System.Random (seed);
			history = new List<RandomEntry> ();
		}

		public int Next (int min, int max) {
			history.Add (new RandomEntry () { minVal=min, maxVal=max });
			return rand.Next (min, max);
		}

		public int Next (int max) {
			return Next (0, max);
		}

		private struct RandomEntry {
			public int minVal;
			public int maxVal;
		}

		private int Next(RandomEntry entry) {
			return Next (entry.minVal, entry.maxVal);
		}

		public CloneableRandom clone () {
			return new CloneableRandom (this);
		}
	}
}
