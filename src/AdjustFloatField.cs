/*
 * Drives a named float field on a component through reflection, mapping a 0 to 1 input onto the
 * min to max range.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;

public class AdjustFloatField : IAdjustable
{
    public float min;

    public float max;

    public Component component; 
    [PropertyDropdown("component")]
    public string fieldName;
  

    private FieldInfo fieldInfo;
    
    protected float defaultValue;

    public bool debug;
    
    void Awake()
    {
        if (debug)
        {
            component.GetType()
                .GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).ToList()
                .ForEach(x => { Debug.Log(x.Name); });
        }
        
        // The cast needs the field to be a float; any other type throws.
        defaultValue = (float)GetFieldInfo().GetValue(component);
    }

    public void UpdateProperty(float val)
    {
        // Lerp clamps, so val 0.5 with min 2 and max 6 writes 4, and any val above 1 writes max.
        GetFieldInfo().SetValue(component, Mathf.Lerp(min, max, val));
    }

    protected FieldInfo GetFieldInfo()
    {
        // The FieldInfo is looked up by name once and cached; only fields match, not properties.
        if (fieldInfo != null)
        {
            return fieldInfo;
        }

        fieldInfo = component.GetType()
            .GetField(fieldName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);

        return fieldInfo;
    }
}
