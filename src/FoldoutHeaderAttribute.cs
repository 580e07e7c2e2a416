/*
 * Property attribute storing an optional title (null by default) and a font size defaulting to 13.
 */
using UnityEngine;

public class FoldoutHeaderAttribute : PropertyAttribute
{
	public string customTitle;
	public int fontSize;
	public FoldoutHeaderAttribute(string customTitle = null, int fontSize = 13)
	{
		this.customTitle = customTitle;
		this.fontSize = fontSize;
	}
}
