/*
 * When the button is pressed and not disabled, it plays click and rotation sounds, triggers the
 * animation on every listed rotate controller and animates its own press. It disables itself with
 * its lamps lit and disables the two linked buttons without lamps. Each disable schedules
 * EnableButton about 4 seconds later, which restores interaction and turns the lamps off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.UI;

public class ButcheryButton : Interactable
{
    bool disabled = false;
    public List<ButcheryRotateController> butcheryControllers = new List<ButcheryRotateController>();
    int meatspin;
    Vector3 originalPos;
    [SerializeField] AnimationCurve buttonPress;
    [SerializeField] private Material lampOffMaterial;
    [SerializeField] private Material lampOnMaterial;

    public List<MeshRenderer> lightsToChange;

    [SerializeField] private Transform soundLocation;
    [SerializeField] private AudioClip rotateSound;
    [SerializeField] private AudioClip interactSound;
    public ButcheryButton button1;
    public ButcheryButton button2;
    void Start()
    {
        originalPos = gameObject.transform.position;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public override void Interact()
    {
        base.Interact();

        if (!disabled)
        {
            SoundManager.Instance.PlayAudioOnLocation(interactSound, transform.position, 1f, 15f, 1f, AudioRolloffMode.Logarithmic);
            meatspin++;
            SoundManager.Instance.PlayAudioOnLocation(rotateSound, soundLocation.position, 1f, 35f, 1, AudioRolloffMode.Logarithmic);
            foreach (var item in butcheryControllers)
            {
                item.TriggerAnim();
            }

            DisableButton(true);
            button1.DisableButton(false);
            button2.DisableButton(false);
            StartCoroutine(AnimateButton());
        }

    }

    public void DisableButton(bool lightLamps = false)
    {
        CanInteract = false;
        disabled = true;


        // Invoke finds EnableButton by its string name, so renaming that method stops re-enabling
        // silently. Each DisableButton call schedules its own delay between 3.9 and 4.1 s.
        Invoke("EnableButton", Random.Range(3.9f, 4.1f));
        if (lightLamps)
        {
            foreach( MeshRenderer mesh in lightsToChange )
            {
                mesh.material = lampOnMaterial;
            }

        }
    }

    public void EnableButton()
    {
        CanInteract = true;
        disabled = false;


        foreach (MeshRenderer mesh in lightsToChange)
        {
            mesh.material = lampOffMaterial;
        }
    }



    IEnumerator AnimateButton()
    {
        float animTime = 0;


        // The 2-second animation feeds 0 to 1 into the curve, where 1 means 0.015 below the start
        // height. The button stays at the height the last frame evaluated.
        while (animTime < 2)
        {
            float pressTime = animTime / 2f;

            transform.position = new Vector3(originalPos.x, Mathf.Lerp(originalPos.y, originalPos.y - 0.015f, buttonPress.Evaluate(pressTime)), originalPos.z);


            animTime += Time.deltaTime;

            yield return null;


        }
    }

}
