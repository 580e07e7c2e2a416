using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BowlingBallController : MonoBehaviour
{
    [SerializeField] private List<GameObject> bowlingBalls;
    [SerializeField] private List<Animator> pinkFellas;

    [SerializeField] private GameObject bowlingBallRawImageObject;
    [SerializeField] private GameObject bowlingBallPrefab;
    [SerializeField] private Transform ballSpawnPoint;
    [SerializeField] private bool isHovering;
    [SerializeField] private bool isShowingBall;
    private Animator ballAnimator;

    
    
    // Start is called before the first frame update
    void Start()
    {
        ballAnimator = bowlingBallRawImageObject.GetComponent<Animator>();
        bowlingBallRawImageObject.SetActive(false);

    }

    //called from the mecanim animation
    public void EnableBallViewmodel()
    {
        StartCoroutine(PickupBall());
    }
    

    // Update is called once per frame
    void Update()
    {
        
      
        if (Input.GetKeyDown(KeyCode.T))
        {
           StartCoroutine(ThrowBall());
        }

        if (Input.GetKeyDown(KeyCode.I))
        {
            bowlingBallRawImageObject.SetActive(true);
        }

        if (Input.GetKeyDown(KeyCode.X))
        {
            foreach (Animator animator in pinkFellas)
            {
                animator.SetTrigger("Jump");
            }
        }
        
       
    }

    IEnumerator PickupBall()
    {
        
        yield return new WaitForSeconds(1f);
        bowlingBallRawImageObject.SetActive(true);
        yield return null;
    }

    IEnumerator ThrowBall()
    {
        ballAnimator.SetTrigger("Throw");
        // isHovering is flipped here and flipped back after the wait, so each throw ends where it
        // started.
        isHovering = !isHovering;
        ViewmodelHandler.Instance.GetAnimator(OldViewmodel.HandR).SetBool("Hover",isHovering);
        
        yield return new WaitForSeconds(.5f);
        
        bowlingBallRawImageObject.SetActive(false);
        
        isHovering = !isHovering;
        ViewmodelHandler.Instance.GetAnimator(OldViewmodel.HandR).SetBool("Hover",isHovering);
        
        Instantiate(bowlingBallPrefab, ballSpawnPoint.transform.position, Quaternion.identity);

        foreach (GameObject ball in bowlingBalls)
        {
            // Entries already destroyed compare equal to null in Unity and are skipped.
            if (ball != null)
            {
                Destroy(ball);
            }
        }
        yield return null;
    }

    public void DisableHeartBeat()
    {
        PlayerData.instace.canSeeHeart = false;
    }

   
}
