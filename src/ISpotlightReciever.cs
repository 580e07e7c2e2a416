/*
 * Contract with two parameterless callbacks: OnLightEnter and OnLightExit.
 */
using UnityEngine;

public interface ISpotlightReciever
{ 
    void OnLightEnter();
    void OnLightExit();
}
