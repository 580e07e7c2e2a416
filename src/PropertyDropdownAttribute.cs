/*
 * Property attribute storing a target object field name and an optional type filter. The filter
 * stays null when the one-argument constructor is used.
 */
using System;
using UnityEngine;

public class PropertyDropdownAttribute : PropertyAttribute
{
	public string TargetObjectFieldName;
	public Type FilterType;

	public PropertyDropdownAttribute(string targetObjectFieldName)
	{
		TargetObjectFieldName = targetObjectFieldName;
	}
	
	public PropertyDropdownAttribute(string targetObjectFieldName, Type filterType)
	{
		TargetObjectFieldName = targetObjectFieldName;
		FilterType = filterType;
	}
}
