/*
 * Shows only the objects listed for the hospital variation held in the static hospitalVariation
 * field, which other code sets. Update polls that field and rebuilds visibility only when it
 * differs from the last applied value.
 */
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;

public class HospitalVariationHandler : MonoBehaviour
{
    public static HospitalVariation hospitalVariation;

    [ReadOnly]
    [SerializeField] private HospitalVariation enabledHospitalVariation;

    [System.Serializable] private struct VariationObjects
    {
        public HospitalVariation HospitalVariation;
        public GameObject[] objects;
    }

    [SerializeField] private VariationObjects[] variationObjects;

    private void Update()
    {
        if (hospitalVariation != enabledHospitalVariation)
        {
            UpdateState();
        }
    }

    /// <summary>
    /// Every non-matching entry is deactivated first and matching ones are activated afterward, so
    /// an object listed under both the selected and another variation ends up active; null entries
    /// are skipped.
    /// </summary>
    private void UpdateState()
    {
        enabledHospitalVariation = hospitalVariation;

        List<VariationObjects> activeVariations = new List<VariationObjects>();

        foreach (var variationObject in variationObjects)
        {
            if (variationObject.HospitalVariation == enabledHospitalVariation)
            {
                activeVariations.Add(variationObject);
                continue;
            }

            foreach (var obj in variationObject.objects)
            {
                if (obj != null)
                    obj.SetActive(false);
            }
        }

        foreach(var variationObject in activeVariations)
        {
            foreach(var obj in variationObject.objects)
            {
                if (obj != null)
                    obj.SetActive(true);
            }
        }


    }


}
