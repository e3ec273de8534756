/*
 * Immutable four-item tuple with the same value semantics as the pair: equality compares each item
 * with object.Equals, and the hash folds the four item hashes together.
 */
using System;

namespace Eppy
{
	public sealed class Tuple<T1, T2, T3, T4>
	{
		private readonly T1 item1;
		private readonly T2 item2;
		private readonly T3 item3;
		private readonly T4 item4;

		public Tuple (T1 item1, T2 item2, T3 item3, T4 item4)
		{
			this.item1 = item1;
			this.item2 = item2;
			this.item3 = item3;
			this.item4 = item4;
		}

		public T1 Item1 { get { return item1; } }
		public T2 Item2 { get { return item2; } }
		public T3 Item3 { get { return item3; } }
		public T4 Item4 { get { return item4; } }

		public override int GetHashCode () {
			unchecked
			{
				// Starts at 17 and multiplies by 23 before adding each item, so item order
				// matters. With all four items null, the result is 17*23*23*23*23 = 4757297.
				int hash = 17;
				hash = hash * 23 + (item1 == null ? 0 : item1.GetHashCode());
				hash = hash * 23 + (item2 == null ? 0 : item2.GetHashCode());
				hash = hash * 23 + (item3 == null ? 0 : item3.GetHashCode());
				hash = hash * 23 + (item4 == null ? 0 : item4.GetHashCode());
                return hash;
            }
		}

		public override bool Equals(object o)
		{
			// The exact-type check rejects null and any other type; because the class is sealed,
			// this behaves the same as an is-check.
			if (o == null || o.GetType () != typeof(Tuple<T1, T2, T3, T4>)) {
				return false;
			}

			var t = (Tuple<T1, T2, T3, T4>)o;
			return this == t;
		}

		/// <summary>
		/// Hands the four items to the delegate in order.
		/// </summary>
		public void Unpack (Action<T1, T2, T3, T4> unpackerDelegate)
		{
			unpackerDelegate(Item1, Item2, Item3, Item4);
		}

		public static bool operator ==(Tuple<T1, T2, T3, T4> a, Tuple<T1, T2, T3, T4> b)
		{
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
			
			if (a.item3 == null && b.item3 != null)
				return false;
			
			if (a.item4 == null && b.item4 != null)
				return false;

			// All four items must match, and the && chain stops at the first mismatch.
			return object.Equals(a.item1, b.item1) && object.Equals(a.item2, b.item2) && 
                object.Equals(a.item3, b.item3) && object.Equals(a.item4, b.item4);
		}

		public static bool operator !=(Tuple<T1, T2, T3, T4> a, Tuple<T1, T2, T3, T4> b)
		{
			return ! (a == b);
		}
	}

}
