/*
 * Named match ids registered in a static table from id string to instance, so GetById can turn a
 * string back into its MatchId.
 */
using System.Collections.Generic;

namespace RalveZa
{
    public class MatchId
    {
        public static MatchId ALL = new MatchId("all");

        public static MatchId ALL_ACTIVE = new MatchId("all-active");

        public static MatchId ALL_ARCHIVED = new MatchId("all-archived");

        /// <summary>
        /// This field has no initializer, so it stays null until the first constructor call, which
        /// runs while ALL is being initialized.
        /// </summary>
        static private Dictionary<string, MatchId> idDict;

        private string _id;

        public MatchId(string id)
        {
            if (idDict == null)
            {
                idDict = new Dictionary<string, MatchId>();
            }

            this.id = id;
        }

        public string id
        {
            get { return _id; }
            set { 
				_id = value;
				// Dictionary.Add throws ArgumentException on a repeated id, so each id string can
				// be registered only once.
				idDict.Add(value, this);
			}
        }

        public static MatchId GetById(string id)
        {
            MatchId value = null;
            // An unknown id returns null.
            idDict.TryGetValue(id, out value);
            return value;
        }
    }
}
