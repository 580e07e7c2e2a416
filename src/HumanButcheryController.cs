/*
 * Runs the butchery room sequence. The player entering the trigger starts the pig head reveal
 * once: the freezer lid opens and the head rises over pigHeadRevealTime, then HumanSlaughterMode
 * fades, puts on the pig mask, swaps in creepy materials and turns each hanging body human.
 * Hanging bodies call back into InteractedWithHangingHuman, GetKey and GetCorpse, and the
 * interaction count decides which body carries the key. Other objects call PadlockRattle,
 * OpenExitDoor, HasPigmask and HasInteractedWithAll.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HumanButcheryController : MonoBehaviour
{
    [Header("GameObjects")]
    [SerializeField] private GameObject pigHead;
    [SerializeField] private GameObject freezerLid;
    [SerializeField] private GameObject exitDoor;
    [SerializeField] private GameObject freezerLight;
    [SerializeField] private GameObject pigfaceMask;
    [SerializeField] private GameObject key;
    [SerializeField] private GameObject corpse;
    [SerializeField] private RawImage viewmodelImageR;
    [SerializeField] private RawImage viewmodelImageL;
    [SerializeField] private List<GameObject> walls;
    [SerializeField] private List<GameObject> freezers;
    /// <summary>
    /// Each eaten body removes itself from this list, so its Count shrinks during play.
    /// </summary>
    [SerializeField] public List<GameObject> hangingHumans;

    [Header("Lights")]
    [EmbeddedEditor]
    [SerializeField] private Light[] lights;

    [Header("Variables")]
    [SerializeField] private float pigHeadRevealTime = 5;
    /// <summary>
    /// The key flag is handed out when the interaction count reaches this value minus one; see
    /// InteractedWithHangingHuman.
    /// </summary>
    [SerializeField] private int bodiesUntillKey = 3;
    [SerializeField] private Color lightColorWhenBodies = Color.red;

    [Header("Sounds")]
    [SerializeField] private AudioClip pigSquelSound;
    [SerializeField] private AudioClip pigfacemaskAmbience;
    [SerializeField] private AudioClip pigfacemaskBreathingSound;
    [SerializeField] private AudioClip eatingSound;
    [SerializeField] private AudioClip revealPigfacemaskSound;
    [SerializeField] private AudioClip openDoor;
    [SerializeField] private AudioClip keySpawn;
    [SerializeField] private AudioClip rattleLock;
    [SerializeField] private AudioClip bonesAndFlesh;
    [SerializeField] private List<AudioClip> humanBodybagSound;

    [Header("Materials")]
    [SerializeField] private Material killerWallMat;
    [SerializeField] private Material killerFreezerMat;

    private bool hastriggered = false;
    private int amountIntreacted = 0;
    private int startCount = 0;
    private bool hasgivenKey = false;

    private Animator animator;
    void Start()
    {
        animator = GetComponent<Animator>();
        startCount = hangingHumans.Count;
    }

    /// <summary>
    /// Starts the mode where the player tries to escape being turned into a pig
    /// </summary>
    public IEnumerator HumanSlaughterMode()
    {
        // The mask, sounds and pig head removal happen while the screen is black; the material and
        // body swaps follow one frame later, as the fade-in begins.
        FadeController.Instance.FadeOutInstant();
        AddLoopingSoundsToBodyBags();
        EnablePigfaceMask();

        Destroy(pigHead);
        StartCoroutine(PigSqueal(0, false));

        yield return null;

        FadeController.Instance.FadeIn(3);

        //Change all materials to new creepy ones
        foreach (var wall in walls)
        {
            wall.GetComponent<MeshRenderer>().material = killerWallMat;
        }

        foreach (var freezer in freezers)
        {
            foreach (var meshRenderer in freezer.GetComponentsInChildren<MeshRenderer>())
            {
                meshRenderer.material = killerFreezerMat;
            }
        }

        // Runs after AddLoopingSoundsToBodyBags, so each body already has its clip when it turns
        // human.
        foreach (var humanBodyBag in hangingHumans)
        {
            humanBodyBag.GetComponent<HangingHumanInteract>().ChangeFromPigToHuman();
        }

        yield return null;
    }

    /// <summary>
    /// Spawns the key in the world after the body has given it.
    /// </summary>
    public void GetKey(Vector3 pos)
    {
        Instantiate(key, pos, key.transform.rotation);
        SoundManager.Instance.PlayAudio(keySpawn, 5);
    }

    public void GetCorpse(Vector3 pos)
    {
        // The corpse faces away from the player: LookAt aims further along the player-to-body
        // line, then pitch and roll are cleared so it stays upright.
        var directionFromPlayer = pos - PlayerData.instace.playerTransform.position;

        GameObject body = Instantiate(corpse, pos, Quaternion.identity);
        body.transform.LookAt(pos + directionFromPlayer);
        body.transform.eulerAngles = new Vector3(0, body.transform.eulerAngles.y, 0);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && !hastriggered)
        {
            // The flag makes the reveal start only on the first player entry.
            hastriggered = true;
            StartCoroutine(PigHeadReveal());
        }
    }

    /// <summary>
    /// Does the sequence where it reveals the pig head.
    /// </summary>
    private IEnumerator PigHeadReveal()
    {
        freezerLight.SetActive(true);
        SoundManager.Instance.PlayAudio(revealPigfacemaskSound, 0.7f);

        float revealTimer = 0;
        float finalPigHeadPos = 1.2f;

        ScreenShake.Instance.Shake(5, 0.08f, ScreenShake.ShakeCurveType.ShakeCurve);

        while (revealTimer < pigHeadRevealTime)
        {
            // The lid's x angle goes linearly from 90 to -10 degrees; halfway, at 2.5 of 5
            // seconds, it is 40.
            freezerLid.transform.eulerAngles = new Vector3((revealTimer / pigHeadRevealTime) * -100f + 90f, 90, -90);

            if (pigHead.gameObject != null)
            {
                // Rises finalPigHeadPos / pigHeadRevealTime per second, about 1.2 units in total
                // over the reveal.
                pigHead.transform.position += new Vector3(0, finalPigHeadPos / pigHeadRevealTime, 0) * Time.deltaTime;
            }

            revealTimer += Time.deltaTime;
            yield return null;
        }

        ScreenShake.Instance.Shake(1, 0.03f, ScreenShake.ShakeCurveType.ShakeCurve);

        yield return new WaitForSeconds(1);

        // Only after the reveal and a one-second pause does the slaughter mode start.
        StartCoroutine(HumanSlaughterMode());

        yield return null;
    }

    private void ChangeLightColor(Color color)
    {
        for (int i = 0; i < lights.Length; i++)
        {
            lights[i].color = color;
            // Each call also halves every light's intensity, so repeated calls keep dimming.
            lights[i].intensity /= 2;
        }
    }

    /// <summary>
    /// Rattles the lock on the exit and triggers animation.
    /// </summary>
    public IEnumerator PadlockRattle()
    {
        animator.SetTrigger("PadlockTrigger");
        SoundManager.Instance.PlayAudio(rattleLock, 0.5f);
        yield return new WaitForSeconds(0.25f);
        // The lock sound plays twice, 0.25 seconds apart.
        SoundManager.Instance.PlayAudio(rattleLock, 0.5f);

        yield return null;
    }

    /// <summary>
    /// Opens the exit door.
    /// </summary>
    public void OpenExitDoor()
    {
        animator.SetTrigger("OpenDoorTrigger");
        SoundManager.Instance.PlayAudio(openDoor, 1);
    }

    /// <summary>
    /// Returns true of player has put on pigfacemask.
    /// </summary>
    /// <returns></returns>
    public bool HasPigmask()
    {
        // The mask object being active is the only test for wearing it.
        return pigfaceMask.activeSelf;
    }


    private void ChangeAllKeyState()
    {
        for (int i = 0; i < hangingHumans.Count; i++)
        {
            // Only bodies still in the list get the flag; eaten ones have left the list and keep
            // their last value.
            hangingHumans[i].GetComponent<HangingHumanInteract>().bodyWithTheKey = hasgivenKey;
        }
    }

    /// <summary>
    /// When player interacted with hanging humans.
    /// </summary>
    public IEnumerator InteractedWithHangingHuman()
    {
        amountIntreacted++;

        // With the default 3, the second body eaten sets the flag on every remaining body; the
        // third eaten already left the list, so the reset here skips it, its flag stays true and
        // it spawns the key. So the key comes from the bodiesUntillKey-th body eaten.
        if (amountIntreacted == bodiesUntillKey - 1)
        {
            hasgivenKey = true;
            ChangeAllKeyState();
        }
        else if (hasgivenKey)
        {
            hasgivenKey = false;
            ChangeAllKeyState();
        }

        StartCoroutine(blackFade());

        // Movement is locked for the 2.5 seconds the eating sounds play, each at a random pitch
        // from 0.9 to 1.1.
        PlayerData.instace.canMove = false;

        SoundManager.Instance.PlayPitchedAudioOnLocation(eatingSound, PlayerData.instace.playerTransform.position, 0.6f, Random.Range(0.9f, 1.1f));
        SoundManager.Instance.PlayPitchedAudioOnLocation(bonesAndFlesh, PlayerData.instace.playerTransform.position, 4, Random.Range(0.9f, 1.1f));
        yield return new WaitForSeconds(2.5f);

        PlayerData.instace.canMove = true;
        yield return null;
    }

    private IEnumerator blackFade()
    {
        FadeController.Instance.FadeOutInstant();
        yield return new WaitForSeconds(0.2f);
        FadeController.Instance.FadeIn(5);

        yield return null;
    }

    /// <summary>
    /// Enables the pigfacemask and its camera
    /// </summary>
    public void EnablePigfaceMask()
    {
        // Forces slot 0 and locks viewmodel switching while the mask is on; DisblePigfaceMask
        // undoes this and stops both looping clips by the same clip references.
        InventoryController.Instance.SwitchToSlot(0);
        InventoryController.Instance.ChangeCanSwitchViewmodel(false);

        ChangeLightColor(lightColorWhenBodies);
        pigfaceMask.SetActive(true);
        viewmodelImageR.enabled = false;
        viewmodelImageL.enabled = false;
        SoundManager.Instance.PlayGlobalLoopingSound(pigfacemaskAmbience, 0.75f);
        SoundManager.Instance.PlayGlobalLoopingSound(pigfacemaskBreathingSound, 0.75f);
    }

    /// <summary>
    /// Disables the pigfacemask.
    /// </summary>
    public void DisblePigfaceMask()
    {
        InventoryController.Instance.ChangeCanSwitchViewmodel(true);
        StartCoroutine(blackFade());
        pigfaceMask.SetActive(false);
        viewmodelImageR.enabled = true;
        viewmodelImageL.enabled = true;
        SoundManager.Instance.RemoveLoopingSound(pigfacemaskAmbience);
        SoundManager.Instance.RemoveLoopingSound(pigfacemaskBreathingSound);
    }


    private IEnumerator PigSqueal(float waitTime = 0, bool playOnRandomBodybag = true)
    {
        yield return new WaitForSeconds(waitTime);

        // With playOnRandomBodybag the squeal comes from a random body; otherwise it plays through
        // PlayAudio.
        if (playOnRandomBodybag)
        {
            var randomPos = hangingHumans[Random.Range(0, hangingHumans.Count)].transform.position;
            SoundManager.Instance.PlayPitchedAudioOnLocation(pigSquelSound, randomPos, 1, Random.Range(0.85f, 1.15f));
        }
        else
        {
            SoundManager.Instance.PlayAudio(pigSquelSound, 1);
        }

        yield return null;
    }

    /// <summary>
    /// Adds looping sound to each body bag.
    /// </summary>
    private void AddLoopingSoundsToBodyBags()
    {
        foreach (var body in hangingHumans)
        {
            // Each pick is removed from humanBodybagSound, so no two bodies share a clip; the list
            // needs at least as many clips as bodies and is used up by this call.
            int randomSound = Random.Range(0, humanBodybagSound.Count);

            body.GetComponent<HangingHumanInteract>().PlayLoopingHangingSound(humanBodybagSound[randomSound]);
            humanBodybagSound.RemoveAt(randomSound);
        }
    }

    /// <summary>
    /// Returns true if player has interacted with all slaughtered bodies. 
    /// </summary>
    public bool HasInteractedWithAll()
    {
        // True only once the count reaches the fixed 12, whatever the list size.
        if (amountIntreacted < 12)
        {
            return false;
        }

        return true;
    }
}
