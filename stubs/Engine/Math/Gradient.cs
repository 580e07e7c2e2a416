// Stand-in for UnityEngine's Gradient with its colour and alpha keys (real evaluation).
using System;

namespace UnityEngine
{
    public enum GradientMode
    {
        Blend = 0,
        Fixed = 1,
        PerceptualBlend = 2,
    }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public class Gradient : IEquatable<Gradient>
    {
        [SerializeField] GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        [SerializeField] GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public GradientMode mode { get; set; } = GradientMode.Blend;

        public Color Evaluate(float time)
        {
            Color c = EvaluateColor(time);
            c.a = EvaluateAlpha(time);
            return c;
        }

        Color EvaluateColor(float t)
        {
            var k = m_ColorKeys;
            if (k.Length == 0) return Color.white;
            if (t <= k[0].time) return k[0].color;
            for (int i = 1; i < k.Length; i++)
            {
                if (t <= k[i].time)
                {
                    if (mode == GradientMode.Fixed) return k[i].color;
                    float span = k[i].time - k[i - 1].time;
                    float f = span > 0f ? (t - k[i - 1].time) / span : 1f;
                    // PerceptualBlend also reaches this straight RGB interpolation, so in this
                    // stub it evaluates exactly like Blend, whereas Unity interpolates that mode
                    // in the Oklab perceptual colour space.
                    return Color.LerpUnclamped(k[i - 1].color, k[i].color, f);
                }
            }
            return k[k.Length - 1].color;
        }

        float EvaluateAlpha(float t)
        {
            var k = m_AlphaKeys;
            if (k.Length == 0) return 1f;
            if (t <= k[0].time) return k[0].alpha;
            for (int i = 1; i < k.Length; i++)
            {
                if (t <= k[i].time)
                {
                    if (mode == GradientMode.Fixed) return k[i].alpha;
                    float span = k[i].time - k[i - 1].time;
                    float f = span > 0f ? (t - k[i - 1].time) / span : 1f;
                    return Mathf.LerpUnclamped(k[i - 1].alpha, k[i].alpha, f);
                }
            }
            return k[k.Length - 1].alpha;
        }

        public bool Equals(Gradient other) => other is not null && (ReferenceEquals(this, other) ||
            (mode == other.mode && ((System.Collections.IStructuralEquatable)m_ColorKeys).Equals(other.m_ColorKeys, System.Collections.StructuralComparisons.StructuralEqualityComparer)
             && ((System.Collections.IStructuralEquatable)m_AlphaKeys).Equals(other.m_AlphaKeys, System.Collections.StructuralComparisons.StructuralEqualityComparer)));
        public override bool Equals(object o) => o is Gradient g && Equals(g);
        public override int GetHashCode() => m_ColorKeys.Length ^ (m_AlphaKeys.Length << 4);
    }
}
