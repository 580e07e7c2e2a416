/*
 * Runs a one-shot screen transition: it starts the mushroom shader on the screen image and
 * teleports the player partway through. When effectTime is over, it restores the screen's original
 * texture and destroys this object half a second later. isEnabled ignores repeat triggers while
 * the effect runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PipeDoorTeleport : MonoBehaviour
{
    [SerializeField] private GameObject TeleportLocation;
    [SerializeField] private RawImage screenImage;
    [SerializeField] private MushroomShaderController mushroomShaderController;
    [SerializeField] private AnimationCurve curveForEffectStrength;
    [SerializeField] private float effectTime;
    [SerializeField] private float teleportAfterTime;

    private bool isEnabled = false;
    private RenderTexture tex;

    public void EnableEffect()
    {
        if (isEnabled)
            return;
        isEnabled = true;
        StartCoroutine(Effect());
    }

    IEnumerator Effect()
    {
        // Time left after the teleport. For example, effectTime 3 and teleportAfterTime 1 leave 2
        // seconds; a negative remainder is clamped to zero.
        float newTime = effectTime - teleportAfterTime;
        // The texture is saved before the shader controller starts, so it can be put back at the
        // end.
        tex = screenImage.texture as RenderTexture;
        mushroomShaderController.enabled = true;
        mushroomShaderController.Init(screenImage, effectTime, curveForEffectStrength);
        yield return new WaitForSeconds(teleportAfterTime);
        PlayerData.instace.playerController.TeleportToPointInstant(TeleportLocation.transform.position);
        yield return new WaitForSeconds(newTime < 0 ? 0 : newTime);
        mushroomShaderController.enabled = false;
        screenImage.texture = tex;
        isEnabled = false;
        Destroy(gameObject, 0.5f);
    }

}
