using UnityEngine;

/// <summary>
/// A warehouse container; UpdateColor paints its renderers with its colour once the second
/// warehouse appears.
/// </summary>
public class Container : MonoBehaviour
{
    [SerializeField] private Color color = Color.white;
    [SerializeField] private MeshRenderer[] renderers;

    public void UpdateColor()
    {
        foreach (MeshRenderer meshRenderer in renderers)
        {
            meshRenderer.material.color = color;
        }
    }
}
