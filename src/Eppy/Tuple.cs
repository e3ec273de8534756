/*
 * Immutable pair with value equality. Two tuples are equal when both items match under
 * object.Equals, and the hash combines the two item hashes so equal tuples hash alike.
 */
using System;

namespace Eppy
{
	public sealed class Tuple<T1, T2>
	{
		private readonly T1 item1;
		private readonly T2 item2;
		
		public Tuple (T1 item1, T2 item2)
		{
			this.item1 = item1;
			this.item2 = item2;
		}
		
		public T1 Item1 { get { return item1; } }
		public T2 Item2 { get { return item2; } }
		
		public override string ToString ()
		{
			return string.Format("Tuple({0}, {1})", Item1, Item2);
		}
		
		public override int GetHashCode () {
			// Overflow wraps instead of throwing, and null items count as 0. For example, item
			// hashes 1 and 2 give 17*23+1 = 392, then 392*23+2 = 9018.
			unchecked
			{
				int hash = 17;
				hash = hash * 23 + (item1 == null ? 0 : item1.GetHashCode());
				hash = hash * 23 + (item2 == null ? 0 : item2.GetHashCode());
				return hash;
			}
		}

		public override bool Equals(object o)
		{
			if (! (o is Tuple<T1, T2>)) {
				return false;
			}

			var t = (Tuple<T1, T2>)o;
			return this == t;
		}

		public bool Equals(Tuple<T1, T2> other) {
			return this == other;
		}
		
		public void Unpack (Action<T1, T2> unpackerDelegate)
		{
			unpackerDelegate(Item1, Item2);
		}

		public static bool operator == (Tuple<T1, T2> a, Tuple<T1, T2> b)
		{
			// Two null references compare equal, while a null and a non-null reference do not.
			if (ReferenceEquals(a, null)) {
				return ReferenceEquals(b, null);
			}

			if (ReferenceEquals(b, null)) {
				return false;
			}

            if (a.item1 == null && b.item1 != null)
                return false;

            if (a.item2 == null && b.item2 != null)
                return false;

			return object.Equals(a.item1, b.item1) && object.Equals(a.item2, b.item2);
		}
		
		public static bool operator != (Tuple<T1, T2> a, Tuple<T1, T2> b)
		{
			return ! (a == b);
		}
	}

}
