/*
 * A holdable object. While held, it keeps handle at a fixed offset from the player camera and
 * draws a line from the spring's anchor to that handle. Starting the hold shows the line and plays
 * a looping sound attached to this object. Ending it moves the handle back onto the object, hides
 * the line and removes the sound.
 */
using UnityEngine;

public class Dog : HoldInteractable
{
    [SerializeField]
    Transform handle;

    LineRenderer line;
    SpringJoint spring;
    Rigidbody rb;
    [SerializeField] private AudioClip Onhold;
    
    private GameObject audioLoop;
    // Start is called before the first frame update
    void Start()
    {
        line = GetComponent<LineRenderer>();
        spring = GetComponent<SpringJoint>();
        rb = GetComponent<Rigidbody>();
    }

    public override void HoldingInteractUpdate()
    {

        // The offset is 2 forward, 0.4 right and 0.2 down from the camera, in camera axes.
        handle.transform.position = PlayerData.instace.playerCameraTransform.position + PlayerData.instace.playerCameraTransform.forward * 2f + PlayerData.instace.playerCameraTransform.right * 0.4f - PlayerData.instace.playerCameraTransform.up * 0.2f;
       
        if(line != null)
        {
            // spring.anchor is in this body's local space, so TransformPoint converts it to world
            // space for the line.
            line.SetPosition(0, this.transform.TransformPoint(spring.anchor));
            line.SetPosition(1, handle.transform.position);
            
            
        }

    }

    public override void StartInteract()
    {
        line.enabled = true;
        audioLoop = SoundManager.Instance.PlayLoopingAudioOnLocation(Onhold, transform.position, 1, 500, 1);
        // Parenting the sound makes it follow the object while held.
        audioLoop.transform.parent = transform;
    }

    
    protected override void EndInteract()
    {
        handle.transform.position = transform.position;
        line.enabled = false;
        // Relies on audioLoop having been set by StartInteract.
        SoundManager.Instance.RemoveLoopingSound(audioLoop);

    }    

}
