/*
 * Data-free marker attribute, allowed once per enum and not inherited.
 */
using System;

[AttributeUsage(AttributeTargets.Enum, Inherited = false, AllowMultiple = false)]
public sealed class SceneBasedEnumAttribute : Attribute
{
	public SceneBasedEnumAttribute()
	{
	}
}
