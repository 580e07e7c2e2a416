/*
 * Shows one localized tutorial hint at a time on a canvas that loads itself from Addressables
 * after the first scene loads and then persists across scenes. Initialize starts the load, and
 * Loaded instantiates and configures the prefab, builds the key table and only then marks the
 * system initialized. Display picks the localization key, using a controller variant when a
 * gamepad is active, and puts the instance into ENTER. Update then fades the hint through ENTER,
 * ON and EXIT back to OFF. Calls made before loading finishes are queued through a polling
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour
{
  public enum Tutorials
  {
    TRANSFORM_ENTER,
    TRANSFORM_EXIT,
    TRANSFORM_ABORT,

    TRANSFORM_AXE,
    TRANSFORM_FIRE,
    TRANSFORM_STIGMATA,

    WALK, LOOK, CROUCH, JUMP, INTERACT,

    CTRL_TRANSFORM_ENTER,
    CTRL_TRANSFORM_EXIT,
    CTRL_TRANSFORM_ABORT,
    CTRL_WALK, CTRL_LOOK, CTRL_CROUCH, CTRL_JUMP, CTRL_INTERACT,
  }

  public enum STATES
  {
    OFF,
    ENTER,
    ON,
    EXIT
  }

  /// <summary>
  /// Filled once in Loaded; keyExists handles the time before that, when the table is still null.
  /// </summary>
  private static Dictionary<Tutorials, string> tutorial_to_localisation_key;
  public static Tutorial INSTANCE { get; private set; }
  private static bool initialized = false;
  private const string PATH = "tutorial";

  private Canvas canvas;

  [SerializeField] private LocalizedText localizedText;

  [SerializeField] private TMPro.TextMeshProUGUI textMesh;
  [SerializeField] private Image gradient;

  [SerializeField] private AnimationCurve textAlphaProfile;
  [SerializeField] private AnimationCurve gradientAlphaProfile;

  private static void CreateDictionary()
  {
    tutorial_to_localisation_key = new Dictionary<Tutorials, string>();
    tutorial_to_localisation_key.Add(Tutorials.TRANSFORM_AXE, "[tutorial_transformation_axe]");
    tutorial_to_localisation_key.Add(Tutorials.TRANSFORM_FIRE, "[tutorial_transformation_fire]");
    tutorial_to_localisation_key.Add(Tutorials.TRANSFORM_STIGMATA, "[tutorial_transformation_stigmata]");
    tutorial_to_localisation_key.Add(Tutorials.TRANSFORM_ENTER, "[tutorial_transformation_enter]");
    tutorial_to_localisation_key.Add(Tutorials.TRANSFORM_EXIT, "[tutorial_transformation_exit]");
    tutorial_to_localisation_key.Add(Tutorials.TRANSFORM_ABORT, "[tutorial_transformation_abort]");

    tutorial_to_localisation_key.Add(Tutorials.WALK, "[tutorial_move]");
    tutorial_to_localisation_key.Add(Tutorials.LOOK, "[tutorial_look]");
    tutorial_to_localisation_key.Add(Tutorials.CROUCH, "[tutorial_crouch]");
    tutorial_to_localisation_key.Add(Tutorials.JUMP, "[tutorial_jump]");
    tutorial_to_localisation_key.Add(Tutorials.INTERACT, "[tutorial_interact]");

    tutorial_to_localisation_key.Add(Tutorials.CTRL_TRANSFORM_ENTER, "[controller_tutorial_transformation_enter]");
    tutorial_to_localisation_key.Add(Tutorials.CTRL_TRANSFORM_EXIT, "[controller_tutorial_transformation_exit]");
    tutorial_to_localisation_key.Add(Tutorials.CTRL_TRANSFORM_ABORT, "[controller_tutorial_transformation_abort]");

    tutorial_to_localisation_key.Add(Tutorials.CTRL_WALK, "[controller_tutorial_move]");
    tutorial_to_localisation_key.Add(Tutorials.CTRL_LOOK, "[controller_tutorial_look]");
    tutorial_to_localisation_key.Add(Tutorials.CTRL_CROUCH, "[controller_tutorial_crouch]");
    tutorial_to_localisation_key.Add(Tutorials.CTRL_JUMP, "[controller_tutorial_jump]");
    tutorial_to_localisation_key.Add(Tutorials.CTRL_INTERACT, "[controller_tutorial_interact]");
  }
  
  private bool keyExists(Tutorials tutorial)
  {
    if (tutorial_to_localisation_key == null) return false;
    return tutorial_to_localisation_key.ContainsKey(tutorial);
  }

  private string GetLocalizedKey(Tutorials tutorial)
  {
    // Only entries with a CTRL_ counterpart are swapped. TRANSFORM_AXE, TRANSFORM_FIRE and
    // TRANSFORM_STIGMATA use the same key for both input types.
    if (InputManager.Instance.IsGamepad)
    {
      tutorial = GetControllerVersionIfApplicable(tutorial);
    }
    if (!keyExists(tutorial))
    {
      Debug.LogError($"No tutorial found {tutorial}");
      // A missing entry logs an error and returns a placeholder string instead of throwing, so the
      // hint shows that text.
      return "NO TUTORIAL FOUND";
    }
    return tutorial_to_localisation_key[tutorial];
  }

  private Tutorials GetControllerVersionIfApplicable(Tutorials tutorial)
  {
    switch (tutorial)
    {
      case Tutorials.TRANSFORM_ENTER:
        return Tutorials.CTRL_TRANSFORM_ENTER;
      case Tutorials.TRANSFORM_EXIT:
        return Tutorials.CTRL_TRANSFORM_EXIT;
      case Tutorials.TRANSFORM_ABORT:
        return Tutorials.CTRL_TRANSFORM_ABORT;
      case Tutorials.WALK:
        return Tutorials.CTRL_WALK;
      case Tutorials.LOOK:
        return Tutorials.CTRL_LOOK;
      case Tutorials.CROUCH:
        return Tutorials.CTRL_CROUCH;
      case Tutorials.JUMP:
        return Tutorials.CTRL_JUMP;
      case Tutorials.INTERACT:
        return Tutorials.CTRL_INTERACT;
      default:
        return tutorial;
    }
  }

  private float timer;
  private float time_to_enter;
  private float time_display;
  private float time_exit;
  private STATES currentState;

  public static void Display(Tutorials tutorial,
    float time_enter = 2.0f,
    float time_display = 10.0f,
    float time_exit = 3.0f)
  {

    if (!initialized)
    {
      Debug.LogWarning("tried to use tutorial system before it was initialized");
      // INSTANCE is still null here, so the wait runs on the persistent input manager.
      InputManager.Instance.StartCoroutine(DelayedDisplay(tutorial, time_enter, time_display, time_exit));
      return;
    }

    // Resets alpha to zero first, so a new call replaces any hint that is mid-fade and restarts
    // from a blank ENTER. With the default values a hint lasts 2 + 10 + 3 = 15 seconds.
    INSTANCE.HideInstantly();
    INSTANCE.timer = 0f;
    INSTANCE.time_to_enter = time_enter;
    INSTANCE.time_display = time_display;
    INSTANCE.time_exit = time_exit;
    INSTANCE.SetText(tutorial);
    INSTANCE.currentState = STATES.ENTER;
  }

  private static IEnumerator DelayedDisplay(Tutorials tutorial, float enter, float display, float exit)
  {
    // Polls every half second; because both loops are do-loops, the wait lasts at least one second
    // in total even if loading has already finished.
    do
    {
      yield return new WaitForSeconds(0.5f);
    } while (INSTANCE == null);
    do
    {
      yield return new WaitForSeconds(0.5f);
    } while (!initialized);
    // The queued hint is dropped if another hint is already showing by the time loading completes.
    if (INSTANCE.currentState == STATES.OFF)
    {
      Display(tutorial, enter, display, exit);
    }
  }

  private void SetText(Tutorials tutorial)
  {
    INSTANCE.localizedText.UpdateMyCode(GetLocalizedKey(tutorial));
    INSTANCE.localizedText.UpdateLocalizedText();
  }

  /// <summary>
  /// Runs once, automatically, after the first scene loads. The asset at the tutorial address is
  /// expected to be a prefab with a Tutorial component.
  /// </summary>
  [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
  private static void Initialize()
  {
    if (initialized)
    {
      Debug.LogError("tried to initialize the tutorial system twice");
      return;
    }

    Addressables.LoadAssetAsync<GameObject>(PATH).Completed += Loaded;
  }

  private static void Loaded(AsyncOperationHandle<GameObject> handle)
  {
    Tutorial.INSTANCE = Object.Instantiate(handle.Result).GetComponent<Tutorial>();
    // Kept across scene loads, so the single instance and its static reference stay valid for the
    // whole session.
    Object.DontDestroyOnLoad(INSTANCE);

    // The gradient is stretched to the full canvas and ignores raycasts, so it covers the view
    // without catching clicks meant for UI under it. Sorting order 99 draws this canvas above
    // canvases with lower orders.
    INSTANCE.gradient.raycastTarget = false;

    // canvas is not serialized, so on a freshly instantiated copy it is looked up here.
    if (INSTANCE.canvas == null) INSTANCE.canvas = INSTANCE.GetComponent<Canvas>();
    INSTANCE.canvas.sortingOrder = 99;

    RectTransform rect = INSTANCE.gradient.GetComponent<RectTransform>();
    rect.anchorMin = Vector2.zero;
    rect.anchorMax = Vector2.one;
    rect.offsetMin = Vector2.zero;
    rect.offsetMax = Vector2.zero;

    INSTANCE.name = "(INSTANTIATED) TUTORIAL CANVAS";
    INSTANCE.HideInstantly();

    CreateDictionary();
    // Set last, after the dictionary exists, so Display and DelayedDisplay never use a
    // half-configured instance.
    initialized = true;
  }

  /// <summary>
  /// Resets the timer so the new state runs its full duration. Alpha is not touched, so jumping to
  /// ON keeps whatever alpha was showing.
  /// </summary>
  public static void ForceSetState(STATES tutorialState)
  {
    INSTANCE.timer = 0f;
    INSTANCE.currentState = tutorialState;
  }

  public void HideInstantly()
  {
    UpdateAlpha(0.0f);
    this.currentState = STATES.OFF;
  }

  /// <summary>
  /// alpha is a 0..1 phase, not the final opacity. Each curve maps it to its own opacity, so the
  /// text and the gradient can fade with different shapes. The other color channels are left
  /// unchanged.
  /// </summary>
  private void UpdateAlpha(float alpha)
  {
    Color gradientColor = INSTANCE.gradient.color;
    Color textColor = INSTANCE.textMesh.color;

    gradientColor.a = gradientAlphaProfile.Evaluate(alpha);
    textColor.a = textAlphaProfile.Evaluate(alpha);

    INSTANCE.textMesh.color = textColor;
    INSTANCE.gradient.color = gradientColor;
  }

  private void Update()
  {
    switch (currentState)
    {
      case STATES.ENTER:
        timer += Time.deltaTime;
        // Lerp clamps, so the phase stays in 0..1; with a 2 second enter time, 0.5 seconds in
        // gives 0.25. A zero enter time divides a positive timer by zero, giving infinity, which
        // clamps to 1.
        float two = Mathf.Lerp(0f, 1f, timer / time_to_enter);
        UpdateAlpha(two);
        if (timer >= time_to_enter)
        {
          timer = 0f;
          currentState = STATES.ON;
        }
        break;
      case STATES.ON:
        timer += Time.deltaTime;
        if (timer >= time_display)
        {
          timer = 0f;
          currentState = STATES.EXIT;
        }
        break;
      case STATES.EXIT:
        timer += Time.deltaTime;
        // Runs the same phase backwards, from 1 to 0, before HideInstantly sets the state to OFF.
        float value = Mathf.Lerp(1f, 0f, timer / time_exit);
        UpdateAlpha(value);
        if (timer >= time_exit)
        {
          HideInstantly();
        }
        break;
    }
  }
}
