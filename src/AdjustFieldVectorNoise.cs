/*
 * Each frame replaces the vector with Perlin noise on x and z, about 0 to magnitude, with y at
 * zero. The shifted samples keep x and z apart.
 */
using UnityEngine;

public class AdjustFieldVectorNoise : AdjustField<Vector3>
{
    public float magnitude;
    public float speed;

    private float timer;
    
    void Update()
    {
        timer += Time.deltaTime * speed;

        float x = Mathf.PerlinNoise(timer, timer * 2.474f);
        x *= magnitude;

        float z = Mathf.PerlinNoise(timer + 0.69774777f, timer + Mathf.PI);
        z *= magnitude;



        SetValue(new Vector3(x, 0, z));
    }
}
