/*
 * Marker component with no behaviour; its only field shows an explanatory inspector info box.
 */
using NaughtyAttributes;
using UnityEngine;

public class RecursiveSpaceKeepComponents : MonoBehaviour
{
    [SerializeField][InfoBox("This component makes it so this object will keep its components when copied in recursive space")]
    [ReadOnly]
    private bool infoBox;
}
