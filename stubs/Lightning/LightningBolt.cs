// Stand-in for Unity's LightningBolt sample script: a jagged bolt from this object to its target, recomputed every frame.
using UnityEngine;

/// <summary>
/// Each frame lays zigs points on the line from this object to target and pushes them aside with moving noise
/// that grows toward the target, as the sample does with its particles; the points are what it would draw.
/// </summary>
public class LightningBolt : MonoBehaviour
{
    public Transform target;
    public int zigs = 100;
    public float speed = 1f;
    public float scale = 1f;

    [System.NonSerialized] internal Vector3[] points = new Vector3[0];

    void Update()
    {
        if (target == null || zigs <= 0) return;
        if (points.Length != zigs) points = new Vector3[zigs];
        float oneOverZigs = 1f / zigs;
        float timex = Time.time * speed * 0.1365143f, timey = Time.time * speed * 1.21688f, timez = Time.time * speed * 2.5564f;
        for (int i = 0; i < zigs; i++)
        {
            Vector3 position = Vector3.Lerp(transform.position, target.position, oneOverZigs * i);
            var offset = new Vector3(Noise(timex + position.x, timex + position.y), Noise(timey + position.x, timey + position.z), Noise(timez + position.y, timez + position.z));
            points[i] = position + offset * scale * (i * oneOverZigs);
        }
    }

    static float Noise(float x, float y) => Mathf.PerlinNoise(x, y) * 2f - 1f;
}
