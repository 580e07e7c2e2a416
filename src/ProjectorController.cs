/*
 * Cycles a projector through slides that are unlocked one at a time. InsertNextSlideIntoProjector
 * marks the next slide in the list as activatable and raises currentActivatedSlidesIndex. Once
 * that index is above 0, SwitchPicture steps the shown index forward or back with wraparound and
 * hides every slide object. ChangeActivePicturePlane then shows the first activatable slide found
 * from that index on. After each switch the buttons are locked for buttonCooldown seconds through
 * Invoke.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ProjectorController : MonoBehaviour
{
    /// <summary>
    /// Its CanInteract is switched off once every slide in the list has been inserted.
    /// </summary>
    [SerializeField] private SlideHolderInteractable slideHolderInteractable;

    [SerializeField] private List<Slide> slides = new List<Slide>();

    /// <summary>
    /// Set from slides.Count in Start. It is the upper wrap bound in SwitchPicture and the modulus
    /// used when scanning for an activatable slide.
    /// </summary>
    [SerializeField] public int maxSlideIndex;

    /// <summary>
    /// Index into slides of the slide whose object is shown. After a successful scan it is replaced
    /// by that slide's indexOrder.
    /// </summary>
    [SerializeField] private int currentlyShownSlideIndex;
    /// <summary>
    /// Number of slides inserted so far; the slides below this index have canActivate set. While it
    /// is 0, SwitchPicture does nothing.
    /// </summary>
    [SerializeField] private int currentActivatedSlidesIndex;

    [SerializeField] private List<RoundButtonInteractable> buttons;

    [SerializeField] private float buttonCooldown = 1f;

    private void Start()
    {
        // Read before the first display because the scan in ChangeActivePicturePlane takes its
        // modulus from this value.
        maxSlideIndex = slides.Count;

        ChangeActivePicturePlane();
    }

    public void SwitchPicture(bool switchForawrd)
    {
        // With no slide inserted there is nothing to cycle through, so the request is ignored and
        // the buttons stay enabled.
        if (currentActivatedSlidesIndex == 0)
            return;

        DisableButtonInteractivity(); //To not be able to spam buttons per frame

        currentlyShownSlideIndex = switchForawrd ? currentlyShownSlideIndex + 1 : currentlyShownSlideIndex - 1;

        DisableAllPlanes();

        // Going forward past the last slide wraps to 0. With 4 slides, index 4 becomes 0.
        if (currentlyShownSlideIndex > maxSlideIndex - 1)
            currentlyShownSlideIndex = 0;

        // Going back from 0 wraps to the last inserted slide, not the last slide in the list. With
        // 2 of 4 inserted, -1 becomes 1.
        if (currentlyShownSlideIndex == -1)
            currentlyShownSlideIndex = currentActivatedSlidesIndex - 1;

        if (slides.Count != 0)
            ChangeActivePicturePlane();
    }

    private void DisableAllPlanes()
    {
        foreach (var slide in slides)
        {
            if (slide.slideObject != null)
                slide.slideObject.SetActive(false);
        }
    }

    private void DisableButtonInteractivity()
    {
        foreach (var item in buttons)
        {
            item.CanInteract = false;
        }
        // The buttons come back through EnableButtonInteractivity after buttonCooldown seconds.
        Invoke(nameof(EnableButtonInteractivity), buttonCooldown);
    }

    private void EnableButtonInteractivity()
    {
        foreach (var item in buttons)
        {
            item.CanInteract = true;
        }
    }

    private void ChangeActivePicturePlane()
    {
        // With exactly one slide inserted, slide 0 is shown directly and the shown index is reset
        // without scanning.
        if (currentActivatedSlidesIndex == 1)
        {
            currentlyShownSlideIndex = 0;
            slides[0].slideObject.SetActive(true);
            return;
        }

        // Scans forward from the current index and wraps by the modulus. It stops at the first
        // slide with canActivate, or after one full lap with every slide still hidden. Example: 3
        // slides, start at 2, only slide 0 activatable. Slide 2 fails, the index moves to 0, and
        // slide 0 is shown.
        int startIndex = currentlyShownSlideIndex;
        do //Go through the list to see if there's one we can change slides into
        {
            if (slides[currentlyShownSlideIndex].canActivate)
            {
                slides[currentlyShownSlideIndex].slideObject.SetActive(true);
                // The shown index becomes the slide's indexOrder value, not necessarily the index
                // just scanned.
                currentlyShownSlideIndex = slides[currentlyShownSlideIndex].indexOrder;
                Debug.Log("Activated slideObject");
                return;
            }
            else
            {
                currentlyShownSlideIndex = (currentlyShownSlideIndex + 1) % maxSlideIndex;
            }
        } while (currentlyShownSlideIndex != startIndex);
    }

    public void InsertNextSlideIntoProjector()
    {
        if (currentActivatedSlidesIndex < slides.Count)
        {
            // The slide is taken out, changed and stored back. This write-back is what makes the
            // change stick if Slide is a value type.
            Slide slide = slides[currentActivatedSlidesIndex];
            slide.canActivate = true;
            slides[currentActivatedSlidesIndex] = slide;
            currentActivatedSlidesIndex += 1;
            ChangeActivePicturePlane();
            Debug.Log($"Activated slide: {currentActivatedSlidesIndex}");
        }
        else
        {
            // Once all slides are inserted, the slide holder stops accepting interaction.
            slideHolderInteractable.CanInteract = false;
            Debug.Log("All slides inserted");
        }
    }
}
