/*
 * Contract with one method, ForceRemovePlayer, which takes and returns nothing.
 */
using UnityEngine;

public interface IGravityShifter
{ 
    void ForceRemovePlayer();
}
