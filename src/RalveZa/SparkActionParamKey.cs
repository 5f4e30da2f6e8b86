/*
 * Typed key for action params. Two keys are equal when they have the same runtime type and name,
 * and the hash uses the name alone, with a null name hashing to 0.
 */
namespace RalveZa
{
	public class SparkActionParamKey<T>
	{
		public SparkActionParamKey(string name)
		{
			this.name = name;
		}

		public string name { get; private set; }

		protected bool Equals(SparkActionParamKey<T> other)
		{
			return string.Equals(name, other.name);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != GetType()) return false;
			return Equals((SparkActionParamKey<T>) obj);
		}

		public override int GetHashCode()
		{
			return (name != null ? name.GetHashCode() : 0);
		}
	}
}
