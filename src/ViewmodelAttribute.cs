/*
 * Property attribute that tags a field with viewmodel categories; with no arguments or a null
 * array, the categories default to just None.
 */
using UnityEngine;

public class ViewmodelAttribute : PropertyAttribute
{
    public static bool ResetCache;
    public ViewmodelCategory[] Categories { get; }

    public ViewmodelAttribute()
    {
        Categories = new[] { ViewmodelCategory.None };
    }

    public ViewmodelAttribute(params ViewmodelCategory[] categories)
    {
        Categories = categories ?? new[] { ViewmodelCategory.None };
    }
}
