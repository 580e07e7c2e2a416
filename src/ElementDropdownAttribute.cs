/*
 * Field-only attribute, one per field, storing the name of a list field.
 */
using UnityEngine;

[System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = false)]
public class ElementDropdownAttribute : PropertyAttribute
{
    public string listFieldName;

    public ElementDropdownAttribute(string listFieldName)
    {
        this.listFieldName = listFieldName;
    }
}
