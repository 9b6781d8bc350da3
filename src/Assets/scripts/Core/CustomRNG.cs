using UnityEngine;

// A seeded generator of its own (Globals.levelRNG, Globals.enemyRNG): the xorshift of CustomRandom,
// kept per instance so that two generators do not share a sequence.
public class CustomRNG {

	int x = 123456789;
	int y = 362436069;
	int z = 521288629;
	int w = 88675123;

	public void initSeed(int value)
	{
		x = 123456789;
		y = 362436069;
		z = 521288629;
		w = 88675123 + value;
	}

	int next()
	{
		int t = x ^ (x << 11);
		x = y;
		y = z;
		z = w;
		return w = w ^ (w >> 19) ^ (t ^ (t >> 8));
	}

	// min inclusive, max exclusive
	public int Range(int min, int max)
	{
		int d = max - min;
		if (d <= 0) return min;
		int v = min + next() % d;
		if (v < min) v += d;
		return v;
	}

	// one number for that seed, leaving this generator's sequence where it was
	public int getSeededRange(int seed, int min, int max)
	{
		CustomRNG rng = new CustomRNG();
		rng.initSeed(seed);
		return rng.Range(min, max);
	}
}
