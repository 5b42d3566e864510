/// <summary>
/// Mersenne Twister (MT19937): the same seed always gives the same sequence, so a level's seed
/// rebuilds the same board.
/// </summary>
public class MtRandom
{
	const int N = 624;
	const int M = 397;
	uint[] m_mt = new uint[N];
	int m_index;

	public MtRandom(uint seed)
	{
		setSeed(seed);
	}

	public void setSeed(uint seed)
	{
		m_mt[0] = seed;
		for (int i = 1; i < N; i++)
		{
			m_mt[i] = (uint)(1812433253u * (m_mt[i - 1] ^ (m_mt[i - 1] >> 30)) + (uint)i);
		}
		m_index = N;
	}

	public uint nextUInt()
	{
		if (m_index >= N)
		{
			for (int i = 0; i < N; i++)
			{
				uint y = (m_mt[i] & 0x80000000u) | (m_mt[(i + 1) % N] & 0x7fffffffu);
				m_mt[i] = m_mt[(i + M) % N] ^ (y >> 1) ^ ((y & 1u) != 0 ? 0x9908b0dfu : 0u);
			}
			m_index = 0;
		}
		uint x = m_mt[m_index++];
		x ^= x >> 11;
		x ^= (x << 7) & 0x9d2c5680u;
		x ^= (x << 15) & 0xefc60000u;
		x ^= x >> 18;
		return x;
	}

	/// <summary>
	/// A number in [0, n); 0 when n is 0.
	/// </summary>
	public uint nextInt(uint n)
	{
		return n == 0 ? 0 : nextUInt() % n;
	}
}
