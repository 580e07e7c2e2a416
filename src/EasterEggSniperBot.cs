/*
 * Spins a bot quickly and casts a ray from it toward the player's camera each frame. When the ray
 * reaches the player, a death sequence plays. The sequence throws a physics prop from the camera
 * and makes the real camera follow it while looking at the bot's head. The camera then moves in
 * close, a UI appears, and time nearly freezes for four real seconds before player control
 * returns. hitPlayer blocks new rays during the sequence and for five seconds after it.
 */
using System.Collections;
using UnityEngine;
public class EasterEggSniperBot : MonoBehaviour
{
    [SerializeField] private GameObject SniperUi;
    [SerializeField] private GameObject SniperCameraPhys;
    [SerializeField] private AudioClip SniperDeath;
    [SerializeField] private Transform SniperHead;
    private GameObject SaveSniperUi;
    private GameObject SaveSniperCamPhys;
    private bool hitPlayer;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Spins 2000 degrees per second around y, scaled by frame time.
        transform.eulerAngles += new Vector3(0, 2000f, 0) *  Time.deltaTime;
        RaycastHit hit;
        // Aims slightly below the camera, from a point 2 units above the bot's origin.
        Vector3 dir = (PlayerData.instace.playerCameraTransform.position + Vector3.down * 0.3f - (transform.position + Vector3.up * 2.0f)).normalized;
        // Spinning continues while hitPlayer is set; only detection is skipped.
        if (hitPlayer)
        {
            return;
        }
        // The ray reaches 500 units, and any collider in between takes the hit instead of the
        // player.
        if (Physics.Raycast(transform.position + Vector3.up * 1.7f, dir, out hit, 500))
        {
            Debug.Log("Hit Something");
            if (hit.transform.CompareTag("Player"))
            {
                Debug.Log("Hit Player");
                hitPlayer = true;
                StartCoroutine(HitPlayer());
            }
        }
        // Drawn only in the editor's scene view.
        Debug.DrawRay(transform.position + Vector3.up * 1.7f, dir); 
    }

    IEnumerator HitPlayer()
    {
        yield return new WaitForSeconds(0.25f);
        SaveSniperCamPhys = Instantiate(SniperCameraPhys, PlayerData.instace.playerCameraTransform.position, PlayerData.instace.playerCameraTransform.rotation);
        // Detached so the prop moves freely in world space.
        SaveSniperCamPhys.transform.parent = null;
        ViewmodelHandler.Instance.gameObject.SetActive(false);
        PlayerData.instace.cameraDecoupled = true;
        PlayerData.instace.canMove = false;
        // An impulse of size 10 along the bot-to-camera direction knocks the prop away from the
        // bot.
        SaveSniperCamPhys.GetComponent<Rigidbody>().AddForce((PlayerData.instace.playerCameraTransform.position + Vector3.down * 0.3f - (transform.position + Vector3.up * 2.0f)).normalized * 10, ForceMode.Impulse);
        SoundManager.Instance.PlayAudio(SniperDeath, 1.0f);
        float funnytime = 0;
        while (funnytime < 2)
        {
            funnytime += Time.deltaTime;
            // For two seconds the camera copies the prop's position every frame while looking at
            // the head.
            PlayerData.instace.playerCameraTransform.position = SaveSniperCamPhys.transform.position;
            PlayerData.instace.playerCameraTransform.LookAt(SniperHead, SniperHead.up);
            yield return null;
        }
        funnytime = 0;
        SaveSniperUi = Instantiate(SniperUi);
        SaveSniperCamPhys.transform.parent = null;

        Vector3 currentCamPos = PlayerData.instace.playerCameraTransform.position;
        Vector3 direction = (currentCamPos - SniperHead.position).normalized;
        // The final camera point is 2 units from the head, on the line toward the camera.
        Vector3 targetCamPos = SniperHead.position + direction * 2f;
        while (funnytime < 0.35f)
        {
            PlayerData.instace.playerCameraTransform.position = Vector3.Lerp(currentCamPos, targetCamPos, Mathf.InverseLerp(0, 0.35f, funnytime));
            funnytime += Time.deltaTime;
            yield return null;
        }
        PlayerData.instace.playerCameraTransform.position = targetCamPos;

        // A tiny nonzero timeScale nearly freezes the scene. The wait below reads
        // realtimeSinceStartup, so it still ends after 4 seconds.
        Time.timeScale = 0.00001f;

        float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < startTime + 4f)
        {
            yield return null;
        }

        Time.timeScale = 1f;
        Destroy(SaveSniperCamPhys);
        ViewmodelHandler.Instance.gameObject.SetActive(true);
        PlayerData.instace.cameraDecoupled = false;
        // Puts the camera back at its parent's origin.
        PlayerData.instace.playerCameraTransform.localPosition = Vector3.zero;
        PlayerData.instace.canMove = true;
        Destroy(SaveSniperUi);

        // This cooldown uses scaled time.
        yield return new WaitForSeconds(5);
        hitPlayer = false;
        yield return null;
    }
}
