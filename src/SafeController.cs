/*
 * Runs a four-digit keypad for a safe. PressButton shifts digits into a display that starts as
 * four asterisks. TryOpenSafe locks the listed buttons, compares the display with correctPass
 * after a short pause, flashes green or red with sounds, then clears the display. A correct code
 * plays the door animation through OpenSafe, which acts only once. The clear methods reset
 * screenText together with the text, font size and colour of tmpText.
 */
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UIElements;

public class SafeController : MonoBehaviour
{
    [SerializeField] Animator doorPivotAnimator;
    [SerializeField] private float doorOpenAnimationSpeed = 1;
    [SerializeField] string correctPass;

    [SerializeField] TextMeshProUGUI tmpText;

    [SerializeField] Transform playOnLocationTransform;

    [SerializeField] List<GenericInteractable> buttons;

    [SerializeField] [BoxGroup("Sounds")] AudioClip buttonPressSound;
    [SerializeField] [BoxGroup("Sounds")] float buttonPressVolume = 1;

    [SerializeField] [BoxGroup("Sounds")] AudioClip correctPressSound;
    [SerializeField] [BoxGroup("Sounds")] float correctPressVolume = 1;

    [SerializeField] [BoxGroup("Sounds")] AudioClip incorrectPressSound;
    [SerializeField] [BoxGroup("Sounds")] float incorrectPressVolume = 1;

    [SerializeField] [BoxGroup("Sounds")] AudioClip unlockSound;
    [SerializeField] [BoxGroup("Sounds")] float unlockVolume = 1;

    string screenText;

    bool hasOpened;
    private void Start()
    {
        ClearScreenText();
    }

    public void PressButton(int numberButtonPressed)
    {
        // Only the first character is checked, so a negative number fails on its minus sign. Any
        // non-negative number passes, and multi-digit numbers are appended whole.
        if (!char.IsDigit(numberButtonPressed.ToString(), 0))
        {
            PlayIncorrectSound();
            Debug.Log("Invalid input");
            return;
        }

        PlayButtonSound();

        // Each digit drops one leading asterisk and is appended: **** becomes ***5 after 5, then
        // **53 after 3, until four digits fill it. Once no asterisk is left, further digits keep
        // lengthening the text, so it can no longer equal a four-character code until cleared.
        if(screenText.StartsWith("*"))
        {
            screenText = screenText.Substring(screenText.IndexOf('*') + 1);
        }

        screenText += numberButtonPressed;

        int missingStars = 4 - screenText.Length;
        screenText += new string('*', Mathf.Max(0, missingStars));

        tmpText.text = screenText;
    }

    public void TryOpenSafe()
    {
        PlayButtonSound();

        // The code is checked about 0.5 s later, and the listed buttons stay locked for about 2 s
        // in total, so key presses in that time are ignored.
        StartCoroutine(TryOpenSafeEnum());
    }

    IEnumerator TryOpenSafeEnum()
    {
        //Disable all buttons
        DisableAllButtons();

        // This extra branch fires for one fixed entry, only after the safe has opened. It shows a
        // magenta message in a smaller font, then clears the display.
        if(screenText == "1738" && hasOpened)
        {
            //Tiny delay
            yield return new WaitForSeconds(0.5f);

            //Customized message
            Debug.Log("HWUH");
            tmpText.fontSize = 0.065f;
            tmpText.text = "HWUH";
            tmpText.color = Color.magenta;

            //Looong delay
            yield return new WaitForSeconds(1.5f);

            //Clear text
            ClearScreenText();

            yield break;
        }

        // This is a plain string comparison, so correctPass must hold exactly the characters the
        // display will show.
        if(screenText == correctPass)
        {
            //Tiny delay
            yield return new WaitForSeconds(0.5f);

            //Sound
            if (correctPressSound != null)
            {
                SoundManager.Instance.PlayPitchedAudioOnLocation(correctPressSound, playOnLocationTransform.position, correctPressVolume, GetRandomPitch(), 50f);
            }

            //What to display
            tmpText.color = Color.green;

            //Looong delay
            yield return new WaitForSeconds(1.5f);

            //Whatever we want to do
            OpenSafe();

            //Clear text
            ClearScreenText();
        }
        else
        {
            //Tiny delay
            yield return new WaitForSeconds(0.5f);

            //Sound
            PlayIncorrectSound();

            //What to display
            tmpText.color = Color.red;

            //Looong delay
            yield return new WaitForSeconds(1.5f);

            //Clear text
            ClearScreenText();
        }

        //Enable all buttons
        EnableAllButtons();
        yield return null;
    }

    void DisableAllButtons()
    {
        foreach (GenericInteractable button in buttons)
        {
            button.CanInteract = false;
        }
    }

    void EnableAllButtons()
    {
        foreach(GenericInteractable button in buttons)
        {
            button.CanInteract = true;
        }
    }

    public void ClearScreenTextButton()
    {
        PlayButtonSound();

        // Same reset as ClearScreenText, plus the button sound, for a clear key on the keypad.
        tmpText.fontSize = 0.08f;
        screenText = "****";
        tmpText.text = screenText;
        tmpText.color = Color.white;
    }

    void ClearScreenText()
    {
        // The font size is restored here because the special message shrinks it.
        tmpText.fontSize = 0.08f;
        screenText = "****";
        tmpText.text = screenText;
        tmpText.color = Color.white;

    }

    void PlayButtonSound()
    {
        if (buttonPressSound != null)
        {
            SoundManager.Instance.PlayPitchedAudioOnLocation(buttonPressSound, playOnLocationTransform.position, buttonPressVolume, GetRandomPitch(), 50f);
        }
    }

    void PlayIncorrectSound()
    {
        // Unity's object truth test is false for an unassigned clip, so no sound plays then.
        if (incorrectPressSound)
        {
            SoundManager.Instance.PlayPitchedAudioOnLocation(incorrectPressSound, playOnLocationTransform.position, incorrectPressVolume, GetRandomPitch(), 50f);
        }
    }

    float GetRandomPitch()
    {
        // The float overload gives a pitch between 0.9 and 1.1, so repeated presses sound slightly
        // different.
        return Random.Range(0.9f, 1.1f);
    }

    void OpenSafe()
    {
        // This guard stops a correct code entered after opening from replaying the unlock sound
        // and the door trigger.
        if (hasOpened) { return; }

        if (unlockSound != null)
        {
            SoundManager.Instance.PlayPitchedAudioOnLocation(unlockSound, playOnLocationTransform.position, unlockVolume, GetRandomPitch(), 50f);
        }
        doorPivotAnimator.SetFloat("Speed", doorOpenAnimationSpeed);
        doorPivotAnimator.SetTrigger("Open");
        hasOpened = true;
        Debug.Log("Opened");
    }

}
