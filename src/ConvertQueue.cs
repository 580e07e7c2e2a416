/*
 * After waiting delay seconds from Start, sets the render queue of every MeshRenderer's material
 * on this object and its children to queuePos.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ConvertQueue : MonoBehaviour
{
    public int queuePos = 2503;

    public float delay;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(delay);
        SetQueue();
    }

    void Update()
    {

    }


    [ContextMenu("Set to 2503")]
    public void SetQueue()
    {
        foreach (MeshRenderer m in GetComponentsInChildren<MeshRenderer>())
        {
            // Reading .material gives each renderer its own material instance, so only these
            // renderers are affected.
            m.material.renderQueue = queuePos;
        }
    }

}
