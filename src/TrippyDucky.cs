/*
 * Drives a physics duck that cycles its material around the hue wheel at a randomly changing speed
 * and can spin. It is launched along its local down axis with a random tumble. A small duck bursts
 * into an explosion object on its first trigger contact after launch, while the big duck is
 * knocked away by Clay. Once TriggerSky has been called, a duck with darkstarController set copies
 * its colour into the skybox's _Tint.
 */
using System.Collections;
using UnityEngine;

public class TrippyDucky : MonoBehaviour
{
    [SerializeField] private AudioClip trailSound;
    [SerializeField] private AudioClip explosionSound;
    [SerializeField] private GameObject explosionOjbect;
    [SerializeField] private bool spin;
    [SerializeField] private bool isBigDuck;
    [SerializeField] private float colorChangeSpeed = 1f;
    [SerializeField] private float launchpower = 10f;
    [SerializeField] private bool launchThisDuck = true;
    [SerializeField] private bool explodeOnTrigger = true;
    [SerializeField] private bool darkstarController;
    bool hasTriggered;

    Material myMat;
    Rigidbody myRb;
    AudioSource myAudioSource;
    bool canExplode;
    [SerializeField] private float spinSpeed = 5f;
    float timeUntilChangeSpeed = 1f;

    private void Awake()
    {
        myAudioSource = GetComponent<AudioSource>();
        myMat = GetComponent<MeshRenderer>().material;
        myRb = GetComponent<Rigidbody>();
        
    }

    private void Start()
    {
        myAudioSource.clip = trailSound;
        if (launchThisDuck)
        {
            ShootForward();
        }
            
    }

    private void Update()
    {
        // Every timeUntilChangeSpeed seconds, both the interval (0.025–0.75 s) and the hue speed
        // (0.2–1 cycles per second) are re-rolled, so the cycling rate changes irregularly.
        changeSpeedTimer += Time.deltaTime;
        if (changeSpeedTimer >= timeUntilChangeSpeed)
        {
            changeSpeedTimer = 0;
            timeUntilChangeSpeed = Random.Range(0.025f, 0.75f);
            colorChangeSpeed = Random.Range(.2f, 1f);
        }
            
        if (spin)
        {
            Spin();
        }

        // The big duck bursts only on the E key, destroying itself; its trigger contacts only launch it off clay.
        if(Input.GetKeyDown(KeyCode.E) && isBigDuck){
            if (explosionSound != null)
            {
                SoundManager.Instance.PlayAudio(explosionSound);
            }
            Instantiate(explosionOjbect, this.gameObject.transform.position, Quaternion.identity);
            Destroy(gameObject);
        }
        if (darkstarController && hasTriggered)
        {
            ControlDarkStorm();
        }

        currentHue += colorChangeSpeed * Time.deltaTime;
        // Wrapping keeps the hue in [0, 1), so h * 6 in HSVToRGB stays below 6 and the sector
        // index runs from 0 to 5.
        currentHue %= 1f;

        newColor = HSVToRGB(currentHue, 1f, 1f);
        myMat.color = newColor; 
    }

    void ControlDarkStorm()
    {
        RenderSettings.skybox.SetColor("_Tint", newColor);
    }

    void Spin()
    {
        transform.eulerAngles += new Vector3(0, 0, 1) * spinSpeed * Time.deltaTime;
    }

    private float currentHue = 0f;
    private float changeSpeedTimer = 0f;

    /// <summary>
    /// Standard HSV to RGB: the hue picks one of six sectors and f is the position inside it.
    /// Example: h = 0.5 with s = v = 1 gives i = 3, f = 0, p = 0 and q = 1, so case 3 returns (0,
    /// 1, 1).
    /// </summary>
    private Color HSVToRGB(float h, float s, float v)
    {
        int i = Mathf.FloorToInt(h * 6);
        float f = h * 6 - i;

        float p = v * (1 - s);
        float q = v * (1 - f * s);
        float t = v * (1 - (1 - f) * s);

        float r, g, b;
        switch (i % 6)
        {
            case 0: r = v; g = t; b = p; break;
            case 1: r = q; g = v; b = p; break;
            case 2: r = p; g = v; b = t; break;
            case 3: r = p; g = q; b = v; break;
            case 4: r = t; g = p; b = v; break;
            default: r = v; g = p; b = q; break;
        }

        return new Color(r, g, b);
    }

    public void TriggerSky()
    {
        hasTriggered = true;
    }

    Color newColor;

    public void ShootForward()
    {
        // Velocity is set, not added, so earlier motion is replaced. The torque adds a random 0 to
        // 3.6 on each axis.
        myRb.velocity = -transform.up * launchpower;
        myRb.AddTorque(new Vector3(Random.Range(0,3.6f), Random.Range(0, 3.6f), Random.Range(0, 3.6f)));
        myAudioSource.Play();
        StartCoroutine(EnableExplosion());
    }

    /// <summary>
    /// Trigger contacts in the first 0.025 s after a launch are ignored, because canExplode is
    /// still false.
    /// </summary>
    IEnumerator EnableExplosion()
    {
        yield return new WaitForSeconds(.025f);
        canExplode = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (canExplode && !isBigDuck)
        {
            // Reset at once so later contacts cannot spawn a second explosion. The duck is only
            // hidden, not destroyed.
            canExplode = false;
            float explosionPitch = Random.Range(0.9f, 1.1f);
            SoundManager.Instance.PlayAudio(explosionSound);
            Instantiate(explosionOjbect, this.gameObject.transform.position, Quaternion.identity);
            GetComponent<MeshRenderer>().enabled = false;
        }
        if (isBigDuck && other.gameObject.CompareTag("Clay"))
        {
            myRb.velocity = transform.up * 140000;
            canExplode = true;
        }
        
    }
}
