/*
 * Copies the yaw of one transform onto another, once at Start and then every frame for one
 * rotateTime of the GenericStepRotate after FollowRotationForSeconds. Interaction stays off during
 * that window.
 */
using UnityEngine;

public class GlobeFollowRotation : MonoBehaviour
{
    [SerializeField]
    private Transform transformToFollow;

    [SerializeField]
    private Transform transformThatFollows;

    [SerializeField]
    private GenericStepRotate genericStepRotate;

    [SerializeField]
    private GenericInteractable genericInteractable;

    private float timer;
    private float timeToFollow;
    private bool update;

    private void Start()
    {
        FollowRotation();
    }

    private void FollowRotation()
    {
        // Only the Y angle is copied; pitch and roll of the follower are forced to zero.
        transformThatFollows.eulerAngles = new Vector3(0f, transformToFollow.eulerAngles.y, 0f);
    }

    public void FollowRotationForSeconds()
    {
        genericInteractable.CanInteract = false;
        // The duration is read at call time, so it matches a step that the GenericStepRotate
        // starts at the same moment.
        timeToFollow = genericStepRotate.rotateTime;
        update = true;
        timer = 0f;
    }

    private void Update()
    {
        if(!update)
        {
            return;
        }

        timer += Time.deltaTime;

        if (timer <= timeToFollow)
        {
            FollowRotation();
        }

        // The frame after the timer passes the duration re-enables interaction and stops
        // following.
        if (timer > timeToFollow)
        {
            genericInteractable.CanInteract = true;
            update = false;
        }
    }
}
