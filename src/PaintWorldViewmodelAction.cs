/*
 * Gives UnityEvents parameterless entry points into the story flags of PaintWorldViewmodelHandler.
 * The flags are static fields, so every instance shares them, they persist across scene loads, and
 * the latest setter to run decides the skins.
 */
using UnityEngine;

/// <summary>
/// Setters for story state, for persistent UnityEvent listeners. Each one sets a single flag and then reassigns both the deer and
/// the heron skins, deer first.
/// </summary>
public class PaintWorldViewmodelAction : MonoBehaviour
{
    /// <summary>
    /// Once the arrow is pulled, the deer skin stops being the fixed arrow skin and starts
    /// following deerLeft and the cottage flags.
    /// </summary>
    public void PulledDeerArrow()
    {
        PaintWorldViewmodelHandler.pulledArrow = true;
        PaintWorldViewmodelHandler.AssignCorrectDeerViewmodel();
        PaintWorldViewmodelHandler.AssignCorrectHeronViewmodel();
    }

    /// <summary>
    /// Affects the deer skin only after PulledDeerArrow has run. Before that, the arrow skin still
    /// wins.
    /// </summary>
    public void SetDeerLeft()
    {
        PaintWorldViewmodelHandler.deerLeft = true;
        PaintWorldViewmodelHandler.AssignCorrectDeerViewmodel();
        PaintWorldViewmodelHandler.AssignCorrectHeronViewmodel();
    }

    /// <summary>
    /// The winter flags feed only the heron choice. The deer skin is reassigned too, but it does
    /// not depend on them.
    /// </summary>
    public void SetIsInWinterTrue()
    {
        PaintWorldViewmodelHandler.isInWinter = true;
        PaintWorldViewmodelHandler.AssignCorrectDeerViewmodel();
        PaintWorldViewmodelHandler.AssignCorrectHeronViewmodel();
    }

    public void SetIsInWinterFalse()
    {
        PaintWorldViewmodelHandler.isInWinter = false;
        PaintWorldViewmodelHandler.AssignCorrectDeerViewmodel();
        PaintWorldViewmodelHandler.AssignCorrectHeronViewmodel();
    }

    /// <summary>
    /// Together with isInWinter, this selects the cold heron skins. winterIsCold starts true, so
    /// entering winter alone already gives cold.
    /// </summary>
    public void SetWinterIsCold()
    {
        PaintWorldViewmodelHandler.winterIsCold = true;
        PaintWorldViewmodelHandler.AssignCorrectDeerViewmodel();
        PaintWorldViewmodelHandler.AssignCorrectHeronViewmodel();
    }

    public void SetWinterIsWarm()
    {
        PaintWorldViewmodelHandler.winterIsCold = false;
        PaintWorldViewmodelHandler.AssignCorrectDeerViewmodel();
        PaintWorldViewmodelHandler.AssignCorrectHeronViewmodel();
    }

    /// <summary>
    /// Sets heronLeft, which switches the heron to its gone skins.
    /// </summary>
    public void SetHagerLeft()
    {
        PaintWorldViewmodelHandler.heronLeft = true;
        PaintWorldViewmodelHandler.AssignCorrectDeerViewmodel();
        PaintWorldViewmodelHandler.AssignCorrectHeronViewmodel();
    }

    /// <summary>
    /// The cottage flags feed only the deer choice. The deer is warm only when both isInCottage and
    /// cottageWarm are set.
    /// </summary>
    public void SetIsInCottageTrue()
    {
        PaintWorldViewmodelHandler.isInCottage = true;
        PaintWorldViewmodelHandler.AssignCorrectDeerViewmodel();
        PaintWorldViewmodelHandler.AssignCorrectHeronViewmodel();
    }

    public void SetIsInCottageFalse()
    {
        PaintWorldViewmodelHandler.isInCottage = false;
        PaintWorldViewmodelHandler.AssignCorrectDeerViewmodel();
        PaintWorldViewmodelHandler.AssignCorrectHeronViewmodel();
    }

    /// <summary>
    /// Nothing here clears cottageWarm. Leaving through SetIsInCottageFalse is what returns the
    /// deer to a cold skin.
    /// </summary>
    public void SetCottageWarm()
    {
        PaintWorldViewmodelHandler.cottageWarm = true;
        PaintWorldViewmodelHandler.AssignCorrectDeerViewmodel();
        PaintWorldViewmodelHandler.AssignCorrectHeronViewmodel();
    }
}
