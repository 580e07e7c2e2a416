/*
 * Plays screen transitions. PlayTransition spawns a transition prefab, swaps the UI canvas to the
 * transition render texture, copies the current game render texture into a CPU texture, brightens
 * it, and puts it on the prefab's descendant named "Original". EndTransition restores the game
 * texture and destroys the prefab. A teleport position, parsed by SetTeleportPos from "x,y,z"
 * text, is handed to the transition's TransitionLogic.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.UI;
using UnityEngine;

public class TransitionController : MonoBehaviour
{
    [SerializeField]
    List<GameObject> Transitions = new List<GameObject>();
    [SerializeField]
    private RawImage gameCanvas;

    [SerializeField]
    private RenderTexture screenTex;

    [SerializeField]
    private RenderTexture transitionTex;

    GameObject currentTransition;

    GameObject currentTexture;

    Texture2D myTexture2D;

    Vector3 currentTeleportPos;

    public static GameObject descendant;

    void Start()
    {
        // Sized once from screenTex, so the snapshot assumes the render texture keeps this size.
        myTexture2D = new Texture2D(screenTex.width, screenTex.height, TextureFormat.RGB24, false);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.M))
        {
            PlayTransition(0);
        }
    }

    public void PlayTransition(int i)
    {
        // Only one transition exists at a time; starting another destroys the previous instance.
        if (currentTransition != null)
        {
            Destroy(currentTransition);
        }

        currentTransition = Instantiate(Transitions[i], transform);

        gameCanvas.texture = transitionTex;

        currentTexture = ReturnDecendantOfParent(currentTransition, "Original");

        // ReadPixels reads from the active render texture, so screenTex is made active first and
        // reset to null at the end.
        RenderTexture.active = screenTex;

        myTexture2D.ReadPixels(new Rect(0, 0, screenTex.width, screenTex.height), 0, 0);

        myTexture2D.Apply();

        // Point filtering keeps the snapshot's pixels sharp when scaled.
        myTexture2D.filterMode = FilterMode.Point;

        currentTransition.GetComponent<TransitionLogic>().teleportPos = currentTeleportPos;

        // Gamma 0.5 takes the square root of each channel, so 0.25 becomes 0.5 while 0 and 1 stay
        // unchanged, lifting dark areas most.
        AdjustBrightness(myTexture2D, 0.5f);

        currentTexture.GetComponent<Renderer>().material.mainTexture = myTexture2D;

        RenderTexture.active = null;
    }

    public void EndTransition()
    {
        gameCanvas.texture = screenTex;
        Destroy(currentTransition);
    }

    public void SetTeleportPos(string teleportPos)
    {
        currentTeleportPos = StringToVector3(teleportPos);
    }

    /// <summary>
    /// Depth-first search by exact name that stores a match in the static descendant field.
    /// Recursive results are discarded, so a deep match reaches the caller only through that field.
    /// If nothing matches, it returns whatever an earlier search left there, or null.
    /// </summary>
    public static GameObject ReturnDecendantOfParent(GameObject parent, string descendantName)
    {
        foreach (Transform obj in parent.transform)
        {
            if (obj.name == descendantName)
            {
                descendant = obj.gameObject;
                break;
            }
            else
            {
                ReturnDecendantOfParent(obj.gameObject, descendantName);
            }
        }

        return descendant;
    }

    /// <summary>
    /// A gamma below 1 brightens and above 1 darkens; the edited pixels are uploaded again with
    /// Apply.
    /// </summary>
    private void AdjustBrightness(Texture2D texture, float gamma)
    {
        Color[] pixels = texture.GetPixels();

        for (int i = 0; i < pixels.Length; i++)
        {
            pixels[i].r = Mathf.Pow(pixels[i].r, gamma);
            pixels[i].g = Mathf.Pow(pixels[i].g, gamma);
            pixels[i].b = Mathf.Pow(pixels[i].b, gamma);
        }

        texture.SetPixels(pixels);
        texture.Apply();
    }

    public Vector3 StringToVector3(string vectorString)
    {
        // Expects "x,y,z", for example "1.5,0,-2" gives (1.5, 0, -2). Parsing uses the invariant
        // culture, so the decimal separator is a dot. Bad input logs an error and returns zero.
        string[] values = vectorString.Split(',');

        // Exactly three parts are required; "1,2" or "1,2,3,4" get the format error.
        if (values.Length == 3)
        {
            if (float.TryParse(values[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x) &&
                float.TryParse(values[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y) &&
                float.TryParse(values[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float z))
            {
                return new Vector3(x, y, z);
            }
            else
            {
                Debug.LogError("StringToVector3: Failed to parse one or more components.");
                return Vector3.zero;
            }
        }
        else
        {
            Debug.LogError("StringToVector3: Input string is not properly formatted.");
            return Vector3.zero;
        }
    }
}
