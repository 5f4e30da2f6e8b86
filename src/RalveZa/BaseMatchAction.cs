/*
 * Default members for match actions: text not overridden reads "ERROR" and the identifier ERROR.
 * Ordering uses priority alone, ascending by number, while equality compares identifier and text.
 */
using System;

namespace RalveZa
{
    public abstract class BaseMatchAction : IMatchAction, IComparable
    {
        protected BaseMatchAction()
        {
            
        }

        public virtual string actionText
        {
            get { return "ERROR"; }
        }

        public virtual MatchActionIdentifier actionIdentifier
        {
            get { return MatchActionIdentifier.ERROR; }
        }

        public virtual int priority { get; set; }

        protected bool Equals(BaseMatchAction other)
        {
	        if (other == null) return false;
            if (actionIdentifier != other.actionIdentifier) return false;
            if (actionText != other.actionText) return false;
            return true;
        }

        public int CompareTo(int other)
        {
            return priority.CompareTo(other);
        }

        public int CompareTo(object obj)
        {
            // The object must be an IMatchAction; any other type throws InvalidCastException.
            return CompareTo(((IMatchAction) obj).priority);
        }
    }
}
