/*
 * Plays a shape sequence on a button. PiEffect hides the button mesh and turns off its
 * interactable, then shows each shape in the list in turn, one stage every timeBetweenStages
 * seconds. Start caches the MeshRenderer and GenericInteractable, then calls Reset to show the
 * mesh, allow interaction and hide every shape.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PiEasterEgg : MonoBehaviour
{
    [SerializeField] private List<GameObject> buttonShapes;
    [SerializeField] private float timeBetweenStages = 0.1f;

    private GenericInteractable genericInteractable;
    private MeshRenderer meshRenderer;

    private void Start()
    {
        meshRenderer = GetComponent<MeshRenderer>();

        if(GetComponent<GenericInteractable>() != null)
        {
            genericInteractable = GetComponent<GenericInteractable>();
        }
        else
        {
            Debug.LogError("your stupid");
        }

        Reset();
    }

    public void PiEffect()
    {
        StartCoroutine(PiEffectIenum());
    }

    private void Reset()
    {
        genericInteractable.CanInteract = true;
        meshRenderer.enabled = true;

        foreach (GameObject shape in buttonShapes)
        {
            shape.SetActive(false);
        }
    }

    IEnumerator PiEffectIenum()
    {
        // Interaction stays off after the run, until the vending machine unlocks its buttons once
        // the pi code ends.
        genericInteractable.CanInteract = false;
        meshRenderer.enabled = false;

        for (int i = 0; i < buttonShapes.Count; i++)
        {
            buttonShapes[i].SetActive(true);

            // Adds 0.002 times i to each axis of the shape's current scale, so the third shape (i
            // = 2) grows by 0.004. Running the effect again adds to the scale again.
            buttonShapes[i].transform.localScale = new Vector3(
                buttonShapes[i].transform.localScale.x + (0.002f * i),
                buttonShapes[i].transform.localScale.y + (0.002f * i),
                buttonShapes[i].transform.localScale.z + (0.002f * i));

            // Hides the previous shape, so only one shape shows at a time and the last one stays
            // shown when the loop ends.
            if (i > 0)
            {
                buttonShapes[i - 1].SetActive(false);
            }

            yield return new WaitForSeconds(timeBetweenStages);
        }

        yield return null;
    }
}
