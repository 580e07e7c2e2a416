using UnityEngine;

public class SonarController : MonoBehaviour
{
    [SerializeField] private float moveSpeed = 5.0f;
    [SerializeField] public bool rotate = true;
    [SerializeField] private GameObject radarStick;
    [SerializeField] private float fadeDuration = 1.5f;
    [SerializeField] private float volume = 1f;

    [SerializeField] private float pingCooldown = 1f;

    [SerializeField] private bool makeBeepSound = false;

    [SerializeField] private GameObject objectOnRadar;
    [SerializeField] private Material objectOnRadarMat;
    [SerializeField] private AudioClip beepSound;

    private float timer;
    private Color startColor;
    private Color endColor;
    [SerializeField] private float currentAlpha;
    private Coroutine fadeRoutine;

    /// <summary>
    /// Renderer.material gives this renderer its own material instance, overwriting any material
    /// assigned in the inspector. The fade therefore affects only this marker.
    /// </summary>
    private void Start()
    {
        // Get the material from the MeshRenderer
        objectOnRadarMat = objectOnRadar.GetComponent<MeshRenderer>().material;
        startColor = objectOnRadarMat.color;
        
        // Force the material to be fully visible at the start
        ResetMaterialColor();
        // Read again after the reset so that startColor has alpha 1, which is the value the fade
        // starts from.
        startColor = objectOnRadarMat.color; // Store the full visibility color
        endColor = new Color(startColor.r, startColor.g, startColor.b, 0f);
    }

    void Update()
    {
        if (rotate)
        {
            HandleRotation();
            currentAlpha = objectOnRadarMat.color.a; // Track alpha for debugging
        }
    }

    void HandleRotation()
    {
        // The cooldown timer only advances while rotating, so a stopped sonar never pings.
        timer += Time.deltaTime;

        // Rotate smoothly around the Y-axis
        radarStick.transform.Rotate(Vector3.up * moveSpeed * Time.deltaTime);
    }

    System.Collections.IEnumerator Ping()
    {
        timer = 0f;
        if (makeBeepSound) {
            SoundManager.Instance.PlayAudioOnLocation(beepSound, transform.position, volume, 500.0f);
        }

        // Activate the object
        objectOnRadar.SetActive(true);
        
        // Start fading
        if (fadeRoutine != null) StopCoroutine(fadeRoutine);
        fadeRoutine = StartCoroutine(FadeMaterial());
        yield return null;
    }

    private void OnTriggerEnter(Collider other)
    {
        // A ping needs the "Grass" tag and at least pingCooldown seconds since the last ping. Ping
        // resets the timer.
        if (other.gameObject.CompareTag("Grass") && timer >= pingCooldown)
        {
            ResetMaterialColor(); // Force material back to full visibility before fading
            StartCoroutine(Ping());
        }
    }

    System.Collections.IEnumerator FadeMaterial()
    {
        float elapsedTime = 0f;
        Color targetColor = new Color(startColor.r, startColor.g, startColor.b, 0f);

        // With a fadeDuration of 0 the loop is skipped and the marker goes straight to alpha 0.
        while (elapsedTime < fadeDuration)
        {
            float lerpFactor = elapsedTime / fadeDuration;
            objectOnRadarMat.color = Color.Lerp(startColor, targetColor, lerpFactor);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // Ensure the alpha is fully 0 when fading out
        objectOnRadarMat.color = targetColor;
    }

    void ResetMaterialColor()
    {
        // Reset the material's color to fully visible (alpha = 1)
        objectOnRadarMat.color = new Color(startColor.r, startColor.g, startColor.b, 1f);
    }

    void OnDisable()
    {
        // rotate is not restored on enable, so a re-enabled sonar stays still until rotate is set
        // again.
        rotate = false;
    }

    void OnDestroy()
    {
        rotate = false;
    }
}
