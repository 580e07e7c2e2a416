/*
 * Controls one hanging body. It stays a non-interactable pig until ChangeFromPigToHuman swaps in
 * the human model, and while the human exists Update keeps restarting a short shake coroutine.
 * Interacting while the controller reports the pig mask on disables the collider, removes this
 * body from the controller's list, runs the controller's eating sequence, stops this body's
 * looping sound, may spawn the key below it, places a corpse and destroys the human model.
 */
using System.Collections;
using UnityEngine;

public class HangingHumanInteract : Interactable
{
    [SerializeField] private HumanButcheryController humanButcheryController;
    [SerializeField] private PadlockInteraction padlockInteraction;
    [SerializeField] private GameObject human;
    [SerializeField] private GameObject pig;
    private CapsuleCollider capsulecCollider;
    public bool bodyWithTheKey = false;
    private AudioClip loopingAudioclip;
    private float vibrateDuration = 0.2f;
    private float vibrateIntensity = 0.05f;
    private bool isVibrating = false;
    private bool hasActivated = false;

    void Start()
    {
        CanInteract = false;
        capsulecCollider = GetComponent<CapsuleCollider>();
    }

    /// <summary>
    /// Override method to interact.
    /// </summary>
    public override void Interact()
    {
        base.Interact();

        if (humanButcheryController.HasPigmask())
        {
            capsulecCollider.enabled = false;

            // Removal happens before the coroutine starts, so the controller's key flag update in
            // that call skips this body and it keeps the flag it had.
            humanButcheryController.hangingHumans.Remove(gameObject);
            humanButcheryController.StartCoroutine(humanButcheryController.InteractedWithHangingHuman());

            SoundManager.Instance.RemoveLoopingSound(loopingAudioclip);

            RaycastHit hit;
            // The downward ray finds the floor under the body; the key appears 0.35 units above
            // the hit point. With no hit, hit.point keeps its default zero vector.
            Physics.Raycast(transform.position, transform.TransformDirection(Vector3.down), out hit, Mathf.Infinity);

            // hasActivated requires that this body was turned human; bodyWithTheKey is written by
            // the controller for all remaining bodies at once.
            if (bodyWithTheKey && hasActivated)
            {
                humanButcheryController.GetKey(hit.point + Vector3.up * 0.35f);
                padlockInteraction.playerHasKey = true;
            }

            

            // The corpse is placed 2.2 units below this object, at the same x and z.
            float newY_pos = gameObject.transform.position.y - 2.2f;

            humanButcheryController.GetCorpse(new Vector3(gameObject.transform.position.x, newY_pos, gameObject.transform.position.z));

            Destroy(human);
        }
    }

    void Update()
    {
        if (!isVibrating && human != null)
        {
            StartCoroutine(Vibrate());
        }
    }

    public void ChangeFromPigToHuman()
    {
        // Each axis gets its own random scale between 0.35 and 0.45, so bodies differ in size and
        // proportions.
        gameObject.transform.localScale = new Vector3(Random.Range(0.35f, 0.45f), Random.Range(0.35f, 0.45f), Random.Range(0.35f, 0.45f));
        hasActivated = true;
        CanInteract = true;
        pig.SetActive(false);
        human.SetActive(true); 
    }

    /// <summary>
    /// Moves the human by up to vibrateIntensity on each axis every 0.05 seconds, with offsets
    /// adding up, for vibrateDuration (four steps at 0.2), then puts it back where it started; the
    /// null checks cover the human being destroyed mid-shake.
    /// </summary>
    IEnumerator Vibrate()
    {
        isVibrating = true;
        float elapsedTime = 0f;
        Vector3 resetPos = human.transform.position;

        while (elapsedTime < vibrateDuration && human != null)
        {
            float randomX = Random.Range(-1f, 1f) * vibrateIntensity;
            float randomY = Random.Range(-1f, 1f) * vibrateIntensity;
            float randomZ = Random.Range(-1f, 1f) * vibrateIntensity;

            human.transform.position += new Vector3(randomX, randomY, randomZ);

            yield return new WaitForSeconds(0.05f);

            elapsedTime += 0.05f;
        }

        if (human != null)
        {
            human.transform.position = resetPos;
        }

        isVibrating = false;
    }

    public void PlayLoopingHangingSound(AudioClip audioClip)
    {
        // The clip is kept so Interact can stop this exact looping sound later.
        loopingAudioclip = audioClip;
        SoundManager.Instance.PlayLoopingAudioOnLocation(audioClip, gameObject.transform.position, 1);
    }
}
