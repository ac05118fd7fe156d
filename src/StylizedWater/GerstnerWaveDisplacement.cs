/*
 * Computes how far a point on a water surface moves, as the sum of four Gerstner waves. The waves
 * share steepness, wavelength and speed and differ only in direction, and they move with
 * Time.time.
 */
using UnityEngine;

namespace StylizedWater
{
    public static class GerstnerWaveDisplacement
    {
        private static Vector3 GerstnerWave (Vector3 position, float steepness, float wavelength , float speed, float direction)
        {
            // Maps a direction of 0..1 onto -1..1, so the angle runs from -π to π. For example,
            // 0.75 becomes 0.5, an angle of 90°, and d = (0, 1).
            direction = direction * 2 - 1;
            Vector2 d = new Vector2(Mathf.Cos(Mathf.PI * direction), Mathf.Sin(Mathf.PI * direction)).normalized;
            float k   = 2.0f * Mathf.PI / wavelength;
            // The amplitude shrinks as the wave number k grows, so with steepness held fixed,
            // shorter waves are lower.
            float a   = steepness / k;
            float f   = k * (Vector2.Dot(d, new Vector2(position.x, position.z)) - speed * Time.time);
            return new Vector3(d.x * a * Mathf.Cos(f), a * Mathf.Sin(f), d.y * a * Mathf.Cos(f));
        }
        
        /// <summary>
        /// Reads only directions[0] to [3]. Later entries are ignored, and an array with fewer than
        /// four entries throws.
        /// </summary>
        public static Vector3 GetWaveDisplacement (Vector3 position,float steepness,float wavelength, float speed, float[] directions)
        {
            return Vector3.zero + GerstnerWave(position, steepness, wavelength, speed, directions[0]) +                                         
                   GerstnerWave(position, steepness, wavelength, speed, directions[1]) + 
                   GerstnerWave(position, steepness, wavelength, speed, directions[2]) + 
                   GerstnerWave(position, steepness, wavelength, speed, directions[3]);
        }
    }
}
