/*
 * Asset, created from the Viewmodel menu, that pairs a skin name and a viewmodel index with arrays
 * of replacement frame textures grouped in AnimationReplacement entries.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewViewmodelAnimationSkin", menuName = "Viewmodel/ViewmodelAnimationSkin")]
public class ViewmodelAnimationSkin : ScriptableObject
{
    [System.Serializable]
    public class AnimationReplacement
    {
        public Texture2D[] frames;
    }

    [Header("Animation Settings")]
    public ViewmodelAnimationSkin.AnimationReplacement[] animationReplacements;

    public string animationSkinName;

    [Header("Viewmodel Settings")]
    [Viewmodel]
    public int viewmodelIndex = -1; // Default to invalid index
}
