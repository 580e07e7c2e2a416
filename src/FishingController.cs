using UnityEngine;

/// <summary>
/// Holds one clip per fishing stage, from picking up the rod to success or failure, assigned in the
/// Inspector.
/// </summary>
public class FishingController : MonoBehaviour
{
    [Header("Sounds")]
    [SerializeField]
    AudioClip pickUpSound;
    [SerializeField]
    AudioClip layDownSound;
    [SerializeField]
    AudioClip CastLineSound;
    [SerializeField]
    AudioClip hitWaterSound;
    [SerializeField]
    AudioClip bobbingSound;
    [SerializeField]
    AudioClip fishOnLineSound;
    [SerializeField]
    AudioClip strugglingSound;
    [SerializeField]
    AudioClip failedSound;
    [SerializeField]
    AudioClip successSound;

    

    public void PickUpRod()
    {

    }
    public void RemoveRod()
    {
      
    }
    public void HoldRod()
    {
       
    }

    public void CastLine()
    {

    }

    public void HitWater()
    {

    }
    public void TryReelIn()
    {

    }

    public void Caught()
    {

    }

    public void Missed()
    {

    }
}
