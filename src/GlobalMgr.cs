/*
 * Persistent singleton that hands out pseudo-random int keys from a counter kept XOR-masked with
 * the random m_XorKey; the counter starts at the tick count.
 */
using UnityEngine;
using System;

public class GlobalMgr: Singleton<GlobalMgr>
{
	private int m_XorKey = 0;
	private uint m_keyCount = 0;

	protected override void Awake()
	{
		base.Awake();
		DontDestroyOnLoad ();
		
		byte[] buffer = new byte[4];
		System.Random rnd = new System.Random(System.Environment.TickCount);
		rnd.NextBytes(buffer);
		m_XorKey = System.BitConverter.ToInt32(buffer, 0);
		m_keyCount = (uint)( System.Environment.TickCount ^ m_XorKey );
	}

	public static int GetKey()
	{
		return GetInstance ()._GetKey ();
	}
	
	private int _GetKey()
	{
		byte[] buffer = new byte[4];
		// Unmasking gives the counter, and the seed is counter+1. The next two lines store
		// counter+1 masked again, so counter 5 gives seed 6 and leaves 6. The same counter always
		// yields the same key.
		int seed = (int)(m_keyCount ^ m_XorKey) + 1;
		System.Random r = new System.Random(seed);
		r.NextBytes(buffer);
		m_keyCount = (m_keyCount ^ (uint)m_XorKey) + 1;
		m_keyCount ^= (uint)m_XorKey;
		return System.BitConverter.ToInt32(buffer, 0);
	}
}
