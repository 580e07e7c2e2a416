/*
 * Blinks a warning light and can also sway it sideways. Start records the housing's material
 * colour as the off colour and the Light's colour as the on colour. Update counts time, and each
 * time it passes blinkFreq it starts Blink, which toggles isOn, the light object and the housing
 * colour within one frame. Shake swings the light along local x and restarts itself while
 * shouldShake stays true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WarningLightController : MonoBehaviour
{
    [SerializeField] private float blinkFreq = 2;
    [SerializeField] private bool isOn = true;
    [SerializeField] private bool shouldBlink = true;
    [SerializeField] private GameObject myLight;
    [SerializeField] private GameObject outerObject;
    [SerializeField] private Color outerPlasticLightColor;
    [SerializeField] private Color outerPlasticOriginalColor;
    [SerializeField] private float changeAmount = .1f;
    [Header("Shake Vars")]
    [SerializeField] private bool shouldShake;
    [SerializeField] private float shakeSwingDuration = 1f;
    private float timer;
    private bool shakeOut = true;

    
    void Start()
    {
        if(outerObject != null)
        {
            // The material's own color is kept as the "original" color; the Light's color then
            // becomes the lit color.
            outerPlasticOriginalColor = outerObject.GetComponent<MeshRenderer>().material.color;
            outerPlasticLightColor = myLight.GetComponent<Light>().color;
            // Reading material gives this renderer its own copy, so other objects sharing the
            // asset keep their colour. The housing starts lit, while a false isOn leaves the light
            // object as placed.
            outerObject.GetComponent<MeshRenderer>().material.color = outerPlasticLightColor;
        }
        
        if(isOn == true)
        {
            myLight.SetActive(true);
        }


        // Read only here: turning shouldShake on later starts no sway, and turning it off stops
        // the chain after the current swing.
        if (shouldShake == true)
            StartCoroutine(Shake());
    }

    void Update()
    {
        if(shouldBlink == true)
        {
            timer += Time.deltaTime;
        }
        
        // blinkFreq is the time between toggles, so 2 gives about 2 s on and 2 s off.
        if(timer > blinkFreq && shouldBlink == true)
        {
            timer = 0;
            StartCoroutine(Blink());
            
            
        }
    }


    IEnumerator Shake()
    {
        float shakeTimer = 0;
        float actualChangeAmount = 0;
        // shakeOut starts true, so the first swing goes negative and later swings alternate.
        shakeOut = !shakeOut;
        if (shakeOut == true)
            actualChangeAmount = changeAmount;
        else
            actualChangeAmount = -changeAmount;

        while (shakeTimer < shakeSwingDuration)
        {
            shakeTimer += Time.deltaTime;
            // Spreads changeAmount over shakeSwingDuration: 0.1 over 1 s moves about 0.1 units per
            // swing, so the light sways between its start and 0.1 toward negative x.
            myLight.transform.localPosition += new Vector3(actualChangeAmount / shakeSwingDuration, 0, 0) * Time.deltaTime;
            yield return null;

            
        }
        
        if(shouldShake == true)
            StartCoroutine(Shake());

        yield return null;
    }

    IEnumerator Blink()
    {
        isOn = !isOn;
        if (isOn == true)
        {

            // The null checks let a light with no housing or no light object still toggle its
            // state.
            if (outerObject != null)
            {
                outerObject.GetComponent<MeshRenderer>().material.color = outerPlasticLightColor;
            }
            if(myLight != null)
            {
                myLight.SetActive(true);
            }
        }
        else
        {
            if (outerObject != null)
            {
                outerObject.GetComponent<MeshRenderer>().material.color = outerPlasticOriginalColor;
            }
            if (myLight != null)
            {
                myLight.SetActive(false);
            }
            
            

        }
        yield return null;
       
    }
}
