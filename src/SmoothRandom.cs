/// <summary>
/// All callers share one noise generator. Values depend on Time.time, so calls within one frame
/// return the same result.
/// </summary>
public class SmoothRandom 
{
    /// Returns a smoothly varying random Vector3 between
    /// -1 and 1. speed controls how fast the coordinates
    /// change.  Magnitude across the vector is not constant!
	public static UnityEngine.Vector3 GetVector3( float speed )
    {
        // Create three random floats with different ranges,
        // depending on speed.  Note that they will only change
        // when you call GetVector3, not between calls.
		float time_val = UnityEngine.Time.time * 0.01f * speed;

        return new UnityEngine.Vector3( 
				Get().HybridMultifractal( time_val, 15.73f, 0.58f ),
				Get().HybridMultifractal( time_val, 63.94f, 0.58f ),
				Get().HybridMultifractal( time_val, 0.2f, 0.58f ) );
    }

    /// Returns a smoothly varying random float between -1 and 1.
    /// speed controls how fast the number varies.
	public static float Get( float speed)
    {
		float time_val = UnityEngine.Time.time * 0.01f * speed;

        return Get().HybridMultifractal( time_val * 0.01f,15.7f, 0.65f );
    }

    /// <summary>
    /// The generator is created on first use and reused afterwards, so every value comes from the
    /// same noise.
    /// </summary>
    static FractalNoise Get()
    {
        if( s_Noise == null )
            s_Noise = new FractalNoise( 1.27f,2.04f,8.36f );

        return s_Noise;
    }

    // Hidden static variable storing the FractalNoise generator
    static FractalNoise s_Noise;
}
