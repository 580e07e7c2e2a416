/*
 * Property attribute storing a material field name and an optional type filter. FilterType stays
 * null with the one-argument constructor.
 */
using System;
using UnityEngine;

public class ShaderPropertyDropdownAttribute : PropertyAttribute
{
    public string MaterialFieldName;
    public Type FilterType;

    public ShaderPropertyDropdownAttribute(string materialFieldName)
    {
        MaterialFieldName = materialFieldName;
    }
    
    public ShaderPropertyDropdownAttribute(string materialFieldName, Type filterType)
    {
        MaterialFieldName = materialFieldName;
        FilterType = filterType;
    }
}
