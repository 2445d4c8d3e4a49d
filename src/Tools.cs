/*
 * Static helpers: point-to-line geometry, a deterministic hash-style pseudo-random generator keyed
 * by one shared seed, easing curves over [0, 1], and random picks of numbered sound clips.
 */
using UnityEngine;


public class Tools {

    public static Vector3 NearestPointOnLine(Vector3 linePnt, Vector3 lineDir, Vector3 pnt)
    {
        lineDir.Normalize();//this needs to be a unit vector
        var v = pnt - linePnt;
        var d = Vector3.Dot(v, lineDir);
        return linePnt + lineDir * d;
    }

    ///////////////////////////////////////////////////////////////////////////
    ///             distance beetween line and point both 3D
    public static float DistanceToLine(Vector3 linePnt, Vector3 lineDir, Vector3 pnt)
    {
        // The projection itself: e.g. linePnt (0,0,0), lineDir (2,0,0) and pnt (3,4,0) give
        // (3,0,0), at distance 4. A zero lineDir yields linePnt.
        Vector3 pnt_on_line = NearestPointOnLine(linePnt, lineDir, pnt);
        return Vector3.Distance(pnt_on_line, pnt);
    }


    /// <summary>
    /// Shared by GetRandom and GetRandomIDX; SetSeed changes every later result of both.
    /// </summary>
    private static int m_Seed = 1573;
    public static float GetRandom(int seed, int idx)
    {
        // The same seed and idx always give the same value. The product can wrap around the int
        // range, and the result, (|scram| mod 11699) / 11699, lies in [0, 1).
        int scram = (m_Seed + idx) * (m_Seed + idx) * seed * seed * seed;
        return Mathf.Abs(scram) % 11699 / 11699.0f;
    }

    public static Vector3 GetRandomV(int seed, int idx)
    {
        // Each component lies in [-0.5, 0.5) before normalizing, and all three zero give a zero
        // vector.
        return (Vector3.up * (GetRandom(seed, idx) - 0.5f) + Vector3.forward * (GetRandom(seed + 7, idx + 1) - 0.5f) + Vector3.left * (GetRandom(seed + 11, idx + 2) - 0.5f)).normalized;
    }


    public static int GetRandomIDX(int seed, int idx, int max)
    {
        int scram = (m_Seed + idx) * (m_Seed + idx) * seed * seed * seed;
        // Scales the same hash into [0, max) and clamps it to max - 1; e.g. max 3 with remainder
        // 11698 gives 2.
        return Mathf.Min((int)((Mathf.Abs(scram) % 11699) * (float)max / 11699.0f), max-1);
    }

    public static void SetSeed(int seed)
    {
        m_Seed = seed;
    }

    public static float CosFun(float val)
    {
        // Eases from 0 to 1 over the clamped input, passing 0.5 at 0.5. Cos2Fun rises to 1 at 0.5
        // and falls back to 0 at 1.
        return (1-Mathf.Cos(Mathf.Clamp01(val)* Mathf.PI))* 0.5f;
    }

    public static float Cos2Fun(float val)
    {
        return (1 - Mathf.Cos(Mathf.Clamp01(val) * Mathf.PI * 2)) * 0.5f;
    }

    public static float SinPowFun(float val)
    {
        // sin(√v·π) is 0 at 0 and 1 and peaks at v = 0.25.
        return Mathf.Sin(Mathf.Sqrt( Mathf.Clamp01(val)) * Mathf.PI);

    }

    public static float Mod01(float val)
    {
        // Fractional part, also for negatives: -0.25 gives 0.75.
        return val - Mathf.Floor(val);
    }

    public static AudioClip GetRandomAudio(string name, int no_samples = 3)
    {
        // Loads SoundFX/<name><n> with n from 1 to no_samples; the modulo keeps Random.value = 1
        // from producing no_samples + 1.
        return Resources.Load<AudioClip>("SoundFX/" + name + (Mathf.FloorToInt(UnityEngine.Random.value * no_samples) % (no_samples) + 1).ToString());
    }

    public static string GetRandomAudioName(string name, int no_samples = 3)
    {
        return (name + (Mathf.FloorToInt(UnityEngine.Random.value * no_samples) % (no_samples) + 1).ToString());

    }

}
