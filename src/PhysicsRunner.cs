/*
 * A component whose Awake and Update bodies are empty, so it does nothing.
 */
using UnityEngine;

public class PhysicsRunner : MonoBehaviour
{
    private void Awake()
    {
        
           
    }

    void Update()
    {

    }
}
