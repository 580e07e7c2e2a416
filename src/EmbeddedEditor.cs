/*
 * Marker property attribute with no data of its own.
 */
using UnityEngine;

public class EmbeddedEditor : PropertyAttribute
{
    
}
