/*
 * Holds the story state as static flags and maps it to one deer skin and one heron skin. Each skin
 * is passed by name to the GrabsiumViewmodelController singleton. Each Assign method reads the
 * flags, picks a name from its constants, adds it and logs it. Callers set a flag first and then
 * call both methods.
 */
using UnityEngine;
using UnityEngine.Playables;
using NaughtyAttributes;
public class PaintWorldViewmodelHandler : MonoBehaviour
{
    /// <summary>
    /// Static, so these values last for the whole play session and are shared by every instance.
    /// Only winterIsCold starts true.
    /// </summary>
    [ShowNonSerializedField] public static bool isInCottage = false;
    [ShowNonSerializedField] public static bool cottageWarm = false;
    [ShowNonSerializedField] public static bool heronLeft = false;
    [ShowNonSerializedField] public static bool pulledArrow = false;
    [ShowNonSerializedField] public static bool deerLeft = false;
    [ShowNonSerializedField] public static bool isInWinter = false;
    [ShowNonSerializedField] public static bool winterIsCold = true;

    //Deer stuff
    const string DEER_ARROW_COLD = "DeerArrowCold";

    const string DEER_GONE_COLD = "DeerGoneCold";
    const string DEER_GONE_WARM = "DeerGoneWarm";

    const string DEER_STAND_COLD = "DeerStandCold";
    const string DEER_STAND_WARM = "DeerStandWarm";

    //Hager stuff
    const string HAGER_GONE_COLD = "HagerGoneCold";
    const string HAGER_GONE_WARM = "HagerGoneWarm";

    const string HAGER_STAND_COLD = "HagerStandCold";
    const string HAGER_STAND_WARM = "HagerStandWarm";

    /// <summary>
    /// Before the arrow is pulled, this always gives the arrow skin and ignores every other flag.
    /// After that, deerLeft picks gone or stand, and the skin is warm only inside a warm cottage.
    /// For example, deerLeft true, isInCottage true and cottageWarm false give DeerGoneCold.
    /// </summary>
    public static void AssignCorrectDeerViewmodel()
    {
        string correctAnimationToPlay;

        if (!pulledArrow)
        {
            correctAnimationToPlay = DEER_ARROW_COLD; //Default arrowskin
            GrabsiumViewmodelController.Instance.AddAnimationSkin(correctAnimationToPlay);

            Debug.Log("ADDED THIS VIEWMODEL ANIMATION SKIN : " + correctAnimationToPlay);
            return;
        }

        if (deerLeft)
        {
            if (isInCottage && cottageWarm)
            {
                correctAnimationToPlay = DEER_GONE_WARM;
            }
            else
            {
                correctAnimationToPlay = DEER_GONE_COLD;
            }
        }
        else
        {
            if (isInCottage && cottageWarm)
            {
                correctAnimationToPlay = DEER_STAND_WARM;
            }
            else
            {
                correctAnimationToPlay = DEER_STAND_COLD;
            }
        }

        GrabsiumViewmodelController.Instance.AddAnimationSkin(correctAnimationToPlay);

        Debug.Log("ADDED THIS VIEWMODEL ANIMATION SKIN : " + correctAnimationToPlay);
    }

    /// <summary>
    /// Mirrors the deer rule with winter in place of the cottage, but the heron has no arrow gate
    /// and warm is the default. Only isInWinter together with winterIsCold gives a cold skin, so
    /// with every flag at its start value the result is HagerStandWarm.
    /// </summary>
    public static void AssignCorrectHeronViewmodel()
    {
        string correctAnimationToLoad;

        if (heronLeft)
        {
            if (isInWinter && winterIsCold)
            {
                correctAnimationToLoad = HAGER_GONE_COLD;
            }
            else
            {
                correctAnimationToLoad = HAGER_GONE_WARM;
            }
        }
        else
        {
            if (isInWinter && winterIsCold)
            {
                correctAnimationToLoad = HAGER_STAND_COLD;
            }
            else
            {
                correctAnimationToLoad = HAGER_STAND_WARM;
            }
        }

        GrabsiumViewmodelController.Instance.AddAnimationSkin(correctAnimationToLoad);

        Debug.Log("ADDED THIS VIEWMODEL ANIMATION SKIN : " + correctAnimationToLoad);
    }

    
}
