using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UpdateMultipleBlendTransformAction : MonoBehaviour
{
    [SerializeField] private List<BlendTransform> blendTransforms;
    [SerializeField] private float timeToBlend = 5f;

    public void TriggerChangeTransforms()
    {
        StartCoroutine(ChangeTransforms());
    }

    private IEnumerator ChangeTransforms()
    {
        float elapsedTime = 0f;

        // t runs from 0 up to just under 1 in the loop, and UpdateProperty(1) is applied after it. With timeToBlend
        // of 0 or less the loop body never runs. Each trigger starts its own coroutine.
        while (elapsedTime < timeToBlend)
        {
            float t = Mathf.Clamp01(elapsedTime / timeToBlend);
            foreach (var blendTransform in blendTransforms)
            {
                blendTransform.UpdateProperty(t);
            }

            elapsedTime += Time.deltaTime;
            yield return null;
        }

        foreach (var blendTransform in blendTransforms)
        {
            blendTransform.UpdateProperty(1f);
        }
        
    }
}
