/// <summary>
/// 32 flags in one int for save data. Pack and Unpack keep a small unsigned number in the inclusive
/// bit range start..end; for example Pack(2, 7, 5) sets bits 2 and 4.
/// </summary>
public struct BitMask32
{
	public int mask;

	public static readonly BitMask32 Empty = new BitMask32();

	public bool GetBit(int index)
	{
		return (mask & (1 << index)) != 0;
	}

	public void SetBit(int index, bool value)
	{
		if (value)
			mask |= 1 << index;
		else
			mask &= ~(1 << index);
	}

	/// <summary>
	/// Bits of value that do not fit in the range are dropped.
	/// </summary>
	public void Pack(int start, int end, int value)
	{
		int bits = RangeBits(start, end);
		mask = (mask & ~bits) | ((value << start) & bits);
	}

	public int Unpack(int start, int end)
	{
		return (int)((uint)(mask & RangeBits(start, end)) >> start);
	}

	static int RangeBits(int start, int end)
	{
		return (int)((uint.MaxValue >> (31 - end + start)) << start);
	}
}
