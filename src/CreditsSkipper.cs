/*
 * Skips the credits on a double press of pause. The first press shows a prompt image. A second
 * press at least 0.1 seconds later loads the chosen scene. Without a second press, the prompt
 * hides again after backoutCooldown seconds.
 */
using NaughtyAttributes;
using UnityEngine;

public class CreditsSkipper : MonoBehaviour
{
    [SerializeField, Scene]
    public int Scene;
    public float backoutCooldown = 2.5f;
    public GameObject image;
    [ShowNonSerializedField]
    private float timer;

    private bool isShowing;

    private void Awake()
    {
        image.gameObject.SetActive(false);
    }

    void Update()
    {
        if (InputManager.Instance.Input.Player.Pause.WasPressedThisFrame()) // exit pressed
        {
            if (!isShowing) // first time pressed exit
            {
                isShowing = true;
                timer = 0;
                image.gameObject.SetActive(true);
                return;
            }
            // The first press set timer to 0 and returned before the timer advanced. A second
            // press within 0.1 seconds is therefore ignored.
            if (timer < 0.1f)
            {
                return;
            }

            SceneController.LoadScene(Scene); // second time pressed
        }


        if (isShowing)
        {
            timer += Time.deltaTime;
            if (timer >= backoutCooldown)
            {
                isShowing = false;
                timer = 0;
                image.gameObject.SetActive(false);
            }
        }
    }
}
