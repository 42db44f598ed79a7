// Stand-in for the FractalNoise script of Unity's standard assets (not Unity's code), which
// SmoothRandom uses: a small 2D gradient noise, summed over octaves as a hybrid multifractal.
using System;

public class FractalNoise
{
	float lacunarity;
	float octaves;
	// The weight of each octave: its frequency to the power -h, so finer octaves count less.
	float[] exponent_array;

	public FractalNoise(float h, float lacunarity, float octaves)
	{
		this.lacunarity = lacunarity;
		this.octaves = octaves;

		exponent_array = new float[(int)octaves + 1];
		float frequency = 1.0f;
		for (int i = 0; i < exponent_array.Length; i++)
		{
			exponent_array[i] = (float)Math.Pow(frequency, -h);
			frequency *= lacunarity;
		}
	}

	/// <summary>
	/// Sums the octaves of the noise at (x, y), each one lacunarity times finer than the one
	/// before. An octave adds its value (moved up by offset) weighted by what the octaves before it
	/// gave, so smooth places stay smooth and rough ones get rougher. The fraction of octaves
	/// left over adds a last, partial octave.
	/// </summary>
	public float HybridMultifractal(float x, float y, float offset)
	{
		float result = (Noise(x, y) + offset) * exponent_array[0];
		float weight = result;
		x *= lacunarity;
		y *= lacunarity;

		int i = 1;
		for (; weight > 0.001f && i < (int)octaves; i++)
		{
			if (weight > 1.0f)
				weight = 1.0f;
			float signal = (Noise(x, y) + offset) * exponent_array[i];
			result += weight * signal;
			weight *= signal;
			x *= lacunarity;
			y *= lacunarity;
		}

		float remainder = octaves - (int)octaves;
		if (remainder != 0.0f)
			result += remainder * Noise(x, y) * exponent_array[i];

		return result;
	}

	/// <summary>
	/// Gradient noise, about -1 to 1: each whole-number corner of the grid gets a fixed direction,
	/// and the point's distances to the four corners around it, taken along those directions, are
	/// blended with a smooth curve. It is 0 on every corner.
	/// </summary>
	static float Noise(float x, float y)
	{
		int x0 = (int)Math.Floor(x);
		int y0 = (int)Math.Floor(y);
		float dx = x - x0;
		float dy = y - y0;

		float n00 = Corner(x0, y0, dx, dy);
		float n10 = Corner(x0 + 1, y0, dx - 1.0f, dy);
		float n01 = Corner(x0, y0 + 1, dx, dy - 1.0f);
		float n11 = Corner(x0 + 1, y0 + 1, dx - 1.0f, dy - 1.0f);

		float u = Smooth(dx);
		float v = Smooth(dy);
		float bottom = n00 + (n10 - n00) * u;
		float top = n01 + (n11 - n01) * u;
		// The blend reaches at most 1/sqrt(2); this brings it to about -1 to 1.
		return (bottom + (top - bottom) * v) * 1.4142135f;
	}

	static float Smooth(float t)
	{
		return t * t * t * (t * (t * 6.0f - 15.0f) + 10.0f);
	}

	static float Corner(int ix, int iy, float dx, float dy)
	{
		double angle = Hash(ix, iy) / 4294967296.0 * 2.0 * Math.PI;
		return (float)(Math.Cos(angle) * dx + Math.Sin(angle) * dy);
	}

	// Mixes the corner's two numbers into one that looks random but is always the same.
	static uint Hash(int ix, int iy)
	{
		uint h = (uint)ix * 374761393u + (uint)iy * 668265263u;
		h = (h ^ (h >> 13)) * 1274126177u;
		return h ^ (h >> 16);
	}
}
