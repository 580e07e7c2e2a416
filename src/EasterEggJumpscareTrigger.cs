/*
 * Shows a full-screen image and plays a sound when the player enters a trigger box, or when
 * another script runs TriggerJumpscare directly. The coroutine builds a temporary overlay canvas
 * and holds the image for a quarter of the sound's length. It then either fades the image out or
 * keeps it for the remaining three quarters, and finally destroys the canvas. triggerOnce and
 * hasTriggered limit only the collider path; direct callers bypass both.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(BoxCollider))]
public class EasterEggJumpscareTrigger : MonoBehaviour
{
    [SerializeField] private Texture jumpscareImage;
    [SerializeField] private float audioVolume = 1f;
    [SerializeField] private AudioClip jumpscareSound;
    [SerializeField] private bool triggerOnce = true;
    [SerializeField] private bool doFadeout = true;
    [SerializeField] private bool triggerExternally = false; 

    private Collider triggerCollider;
    private bool hasTriggered = false; 

    private void Start()
    {
        triggerCollider = GetComponent<Collider>();
        // The collider is forced to be a trigger so the player passes through instead of
        // colliding.
        triggerCollider.isTrigger = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        if(triggerExternally)
        {
            // With triggerExternally set, entering the box does nothing; only direct calls show
            // the image.
            return; 
        }
        if (other.CompareTag("Player"))
        {
            if (!hasTriggered || !triggerOnce)
            {
                StartCoroutine(TriggerJumpscare());

                // hasTriggered is set only when triggerOnce is on, so otherwise every entry fires
                // again.
                if (triggerOnce)
                {
                    hasTriggered = true;
                }
            }
        }
    }

    public System.Collections.IEnumerator TriggerJumpscare()
    {
        Debug.Log("Triggering Jumpscare");

        SoundManager.Instance.PlayAudio(jumpscareSound, audioVolume);

        GameObject canvasObject = new GameObject("JumpscareCanvas");
        Canvas canvas = canvasObject.AddComponent<Canvas>();
        // Overlay mode draws over the whole screen without a camera reference.
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;

        CanvasScaler canvasScaler = canvasObject.AddComponent<CanvasScaler>();
        canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;

        canvasObject.AddComponent<GraphicRaycaster>();

        GameObject imageObject = new GameObject("JumpscareImage");
        imageObject.transform.SetParent(canvasObject.transform);

        RawImage imageComponent = imageObject.AddComponent<RawImage>();
        imageComponent.texture = jumpscareImage;

        RectTransform rectTransform = imageComponent.GetComponent<RectTransform>();
        // Corner anchors combined with zero offsets stretch the image across the whole canvas.
        rectTransform.anchorMin = new Vector2(0, 0);
        rectTransform.anchorMax = new Vector2(1, 1);
        rectTransform.sizeDelta = new Vector2(0, 0);
        rectTransform.offsetMin = Vector2.zero; 
        rectTransform.offsetMax = Vector2.zero; 
        
        canvas.sortingOrder = 3; 

        // A realtime wait still ends when timeScale is zero. A 4 second sound holds the image for
        // 1 second here.
        yield return new WaitForSecondsRealtime(jumpscareSound.length / 4);

        float timer = 0;
        Vector4 jumpscareColor = new Vector4(1, 1, 1, 1);

        if (doFadeout)
        {
            while (timer < (jumpscareSound.length / 4) * 3)
            {
                // Alpha falls from 1 to 0. With a 4 second sound the fade lasts 3 seconds, and
                // alpha is 0.5 at 1.5 seconds.
                jumpscareColor.w = Mathf.InverseLerp((jumpscareSound.length / 4) * 3, 0, timer);
                imageComponent.color = jumpscareColor;
                // This uses scaled deltaTime, so the fade does not progress while timeScale is
                // zero.
                timer += Time.deltaTime;

                yield return null;
            }
        }
        else
        {
            yield return new WaitForSecondsRealtime((jumpscareSound.length / 4) * 3);
        }

        Destroy(canvasObject);
    }
}
