/*
 * Plays a jump scare the first time the player looks toward a set point. Sounds play and the
 * screen shakes. For lockCameraDuration seconds, the camera and player are turned to face the
 * point while player control is off, and control then returns.
 */
using Unity.VisualScripting;
using UnityEngine;

public class pipemonsterController : MonoBehaviour
{
    private bool hasSpawned;
    bool hasJumpScared;
    [SerializeField] Transform jumpscareLoc;
    GameObject player;
    [SerializeField] float lockCameraDuration;

    [SerializeField] private float screenShakeDuration = 2;
    [SerializeField] private float screenShakeAmmount = .25f;

    public AudioClip initialExhale;
    public AudioClip eerieClip;
    public AudioClip behindYou;

    [SerializeField] WellroomController wellRoomController;

    void Awake(){
        player = GameObject.FindWithTag("Player");
        SoundManager.Instance.PlayAudio(behindYou, 0.5f);
    }
    void Update()
    {
        if(!hasJumpScared && !hasSpawned){
            // The vector runs from jumpscareLoc to the player, so a dot below -0.3 means the
            // camera faces the point within roughly 72 degrees.
            if(Vector3.Dot((player.transform.position - jumpscareLoc.position).normalized, PlayerData.instace.playerCameraTransform.forward ) < -.3f){
                StartCoroutine(PipeMonster());
                Debug.Log("Working");
            }
        }
        
    }

    System.Collections.IEnumerator PipeMonster()
    {
        
        // Set before the first yield so the next Update cannot start a second copy.
        hasSpawned = true;
        SoundManager.Instance.PlayAudio(eerieClip, 0.5f);
        SoundManager.Instance.PlayAudio(initialExhale, 0.15f);
        Camera cam = PlayerData.instace.playerCameraTransform.GetComponent<Camera>();
        yield return null;
        float timePassed = 0;
        ScreenShake.Instance.Shake(screenShakeDuration, screenShakeAmmount, ScreenShake.ShakeCurveType.ShakeCurve);
        PlayerData.instace.playerController.enabled = false;
        while(timePassed < lockCameraDuration){
            yield return null;
            timePassed += Time.deltaTime;
            // The look-at and the camera-movement lock are reapplied on every frame of the lock.
            cam.transform.LookAt(jumpscareLoc.position);
            PlayerData.instace.playerTransform.LookAt(jumpscareLoc);
            PlayerData.instace.playerTransform.GetComponent<PlayerController>().DisableCameraMovement();
        }
        PlayerData.instace.playerTransform.GetComponent<PlayerController>().EnableCameraMovement();
        PlayerData.instace.playerController.enabled = true;
    }
}
