/*
 * Defines value-equality keys over fixed sets of row values for use as dictionary or grouping
 * keys. Each subclass only fixes how many values a key holds, and the base class compares the
 * values and hashes them.
 */
using System.Linq;

/// <summary>
/// Grouping keys made of several row values; two keys are equal when all their values are.
/// </summary>
internal abstract class CompositeKey
{
	private readonly object[] values;

	protected CompositeKey(params object[] values)
	{
		this.values = values;
	}

	internal object this[int index]
	{
		get { return values[index]; }
	}

	public override bool Equals(object obj)
	{
		CompositeKey other = obj as CompositeKey;
		// Keys of different runtime types are never equal, even with equal values. For example,
		// SingleKey<string>("a") differs from SingleKey<object>("a"). The values themselves are
		// compared in order with their own Equals.
		return other != null && other.GetType() == GetType() && values.SequenceEqual(other.values);
	}

	public override int GetHashCode()
	{
		int hash = 17;
		foreach (object value in values)
		{
			// The hash combines the values in order, and a null value counts as 0. For example, a
			// key whose single value is null hashes to 17 * 31 = 527. Equal keys therefore always
			// get equal hashes.
			hash = hash * 31 + (value == null ? 0 : value.GetHashCode());
		}
		return hash;
	}
}

internal sealed class SingleKey<T1> : CompositeKey
{
	internal SingleKey(T1 item1) : base(item1) { }
}

internal sealed class CompositeKey4<T1, T2, T3, T4> : CompositeKey
{
	internal CompositeKey4(T1 item1, T2 item2, T3 item3, T4 item4) : base(item1, item2, item3, item4) { }
}

internal sealed class CompositeKey5<T1, T2, T3, T4, T5> : CompositeKey
{
	internal CompositeKey5(T1 item1, T2 item2, T3 item3, T4 item4, T5 item5) : base(item1, item2, item3, item4, item5) { }
}

internal sealed class CompositeKey13<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13> : CompositeKey
{
	internal CompositeKey13(T1 item1, T2 item2, T3 item3, T4 item4, T5 item5, T6 item6, T7 item7, T8 item8, T9 item9, T10 item10, T11 item11, T12 item12, T13 item13)
		: base(item1, item2, item3, item4, item5, item6, item7, item8, item9, item10, item11, item12, item13) { }
}
