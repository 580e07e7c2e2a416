/*
 * Scene helper: pressing P teleports the player to this object. Its public methods fire the "Play"
 * trigger on two animators and turn on the collider and the GenericInteractable for a second
 * interaction.
 */
using UnityEngine;

public class GettingStuffDone : MonoBehaviour
{
    [SerializeField]
    private Animator firstAnimator;

    [SerializeField]
    private Animator animator;

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.P))
        {
            PlayerData.instace.playerController.TeleportToPointInstant(this.transform.position);
        }   
    }

    public void PlayChickenAnim()
    {
        animator.SetTrigger("Play");
    }

    public void EnableSecondInteraction()
    {
        // Both components must be on this same GameObject for this to work.
        GetComponent<Collider>().enabled = true;
        GetComponent<GenericInteractable>().CanInteract = true;
    }   

    public void PlayFirstChickenAnim()
    {
        firstAnimator.SetTrigger("Play");
    }
}
