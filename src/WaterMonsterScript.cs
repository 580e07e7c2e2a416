/*
 * Controls a water monster that hunts the player while they are inside this object's box trigger.
 * On entry it enables the monster's collider and fades the audio in. Each frame it then moves the
 * monster straight at the player and raises the pitch as the distance shrinks. When a hunt frame
 * finds the timer run out, the monster is moved in front of the player's view, below them and
 * inside the water bounds, and the timer resets to idleTimer. On exit, or when RemoveMonster is
 * called, it stops hunting, fades the audio and lowers its pitch, and sinks the monster
 * moveDownDistance before dropping it 100 units further.
 */
using UnityEngine;
using DG.Tweening;

public class WaterMonsterScript : MonoBehaviour
{
    [SerializeField] private AudioSource monsterAudio;

    [SerializeField] private float idleTimer;

    [SerializeField] private AnimationCurve animeCurve;
    [SerializeField] private float moveDownDistance = 10f;
    [SerializeField] private float moveDownSpeed = 2f;
    
    


    [SerializeField] private float monsterSpawnDistance;
    [SerializeField] private float spawnDepth;
    [SerializeField] private float chaseSpeed;
    private float downDist;
    private bool isMovingDown = false;
    private bool resetDown = false;
    private BoxCollider waterColl;
    [SerializeField] private SphereCollider monsterColl;

    private bool isHunting;
    private float timer;
    private Transform playerPos;
    [SerializeField] public GameObject waterMonster;

    // Start is called before the first frame update
    void Start()
    {
        waterColl = GetComponent<BoxCollider>();
        playerPos = PlayerData.instace.playerTransform;
    }

    // Update is called once per frame
    void Update()
    {
        // timer counts down only while not hunting, so during a single hunt ChaseUpdate relocates
        // the monster at most once.
        if (isHunting)
            ChaseUpdate();
        else if(timer > 0)
            timer -= Time.deltaTime;
        
        if (isMovingDown)
            MoveDownwards();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            isHunting = true;
            // Clearing isMovingDown cancels any sinking still running from an earlier exit.
            isMovingDown = false;
            monsterColl.enabled = true;
            
            // DOKill stops the fade and pitch tweens started by RemoveMonster, so they don't
            // compete with the new fade.
            monsterAudio.DOKill();
            monsterAudio.DOFade(2f, 2f);
        }
    }

    public void RemoveMonster()
    {
        this.isHunting = false;
        this.monsterColl.enabled = false;
        this.isMovingDown = true;
        this.resetDown = true;
        
        monsterAudio.DOFade(0f, 10f);     
        monsterAudio.DOPitch(0.5f, 10f);
    }
    
    private void OnTriggerExit(Collider other)
    {        
        if (other.CompareTag("Player"))
        {
            RemoveMonster();
        }
    }
    
    void ChaseUpdate()
    {
        if (timer <= 0)
        {
            RespawnMonster();
            timer = idleTimer;
        }
        
        // move towards player
        Vector3 chaseDir = (playerPos.position - waterMonster.transform.position).normalized;
        waterMonster.transform.position += chaseDir * chaseSpeed * Time.deltaTime;
        
        // InverseLerp(40, 10, d) is 0 at 40 units or more and 1 at 10 or closer. For example, 25
        // units gives a pitch of 0.3 + 0.5 = 0.8.
        monsterAudio.pitch = 0.3f + Mathf.InverseLerp(40f,10f, Vector3.Distance(playerPos.position, waterMonster.transform.position));
    }
    
    void RespawnMonster()
    {
        int tries = 100;
        
        bool hasSucceeded = false;
        Vector3 respawnPos = Vector3.zero;
        while (tries > 0 && !hasSucceeded)
        {
            //find respawn location
            Vector3 camForward = PlayerData.instace.playerCameraTransform.forward;
            // When the camera looks nearly straight up or down, its flat direction is too short to
            // use, so a random direction replaces it.
            if (camForward.x < 0.25f && camForward.z < 0.25f && camForward.x > -0.25f && camForward.z > -0.25f)
            {
                camForward = Random.insideUnitSphere.normalized;
            }

            // Flattening keeps the offset horizontal. The vector is not renormalised, so the
            // actual spawn distance scales with its horizontal length.
            camForward.y = 0;

            respawnPos = (playerPos.position + camForward * monsterSpawnDistance);
            // The candidate sits spawnDepth below the player and is kept only if it lies inside
            // the trigger's world-space bounds. After 100 misses the monster stays where it is.
            respawnPos.y -= spawnDepth;
            
            // check if respawnpos is inside box collider
            if (waterColl.bounds.Contains(respawnPos))
            {
                hasSucceeded = true;
            }
            else
            {
                tries--;
            }
        }
        
        if (hasSucceeded)
        {
            waterMonster.transform.position = respawnPos;
        }
        else
        {
            Debug.LogError("Failed to respawn the monster after 100 attempts.");
        }
    }
    
    void MoveDownwards()
    {
        if (resetDown)
        {
            resetDown = false;
            // The sink target is fixed once per removal: moveDownDistance below where the monster
            // was when sinking began.
            downDist = waterMonster.transform.position.y - moveDownDistance;
            
        }

        if (waterMonster.transform.position.y < downDist)
        {
            isMovingDown = false;
            // Past the target, sinking stops and the monster is pushed 100 units down, and this
            // frame's normal step still applies.
            waterMonster.transform.position += Vector3.down * 100;
        }
        
        waterMonster.transform.position += Vector3.down * moveDownSpeed * Time.deltaTime;
    }
    
    
}
