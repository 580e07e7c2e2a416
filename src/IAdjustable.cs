/*
 * Contract for objects that take a single float through UpdateProperty.
 */
using UnityEngine;

public interface IAdjustable
{ 
    void UpdateProperty(float val);
}
