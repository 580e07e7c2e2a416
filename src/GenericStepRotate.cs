/*
 * Turns the object by a fixed angle in eased steps, each lasting rotateTime seconds, and can chain
 * steps with a cooldown between them. RotateOneStep holds isRotating for the whole step, and the
 * public entry points check it, so two steps never overlap. MoveOneStep also clears autoRotate, so
 * the chain ends after the current step. Rotate leaves autoRotate as it is. Start begins the chain
 * only when both autoStart and autoRotate are set.
 */
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

public class GenericStepRotate : MonoBehaviour
{
    [SerializeField]
    private float rotateAmount = 90;

    [SerializeField, Dropdown(nameof(GetVectorValues))]
    private Vector3 rotationAxis = Vector3.up;

    private DropdownList<Vector3> GetVectorValues()
    {
        DropdownList<Vector3> vectorValues = new DropdownList<Vector3>()
        {
            { "X", Vector3.right },
            { "Y", Vector3.up },
            { "Z", Vector3.forward },
        };

        return vectorValues;
    }

    [SerializeField]
    private AnimationCurve curve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

    [MinValue(0.00001f)]
    [SerializeField]
    public float rotateTime = 1f;

    [SerializeField]
    private bool autoRotate = true;

    [ShowIf(nameof(autoRotate))]
    [SerializeField]
    private float autoRotateCooldown = 1f;

    [ShowIf(nameof(autoRotate))]
    [SerializeField]
    private bool autoStart;

    private bool isRotating;

    private void Start()
    {
        if (!autoStart)
        {
            return;
        }

        // The single bar evaluates both sides, but the result is a plain OR: the chain is skipped
        // when auto-rotation is off or a step is already running.
        if (autoRotate == false | isRotating)
        {
            return;
        }

        StartCoroutine(RotateOneStep());
    }

    public void MoveOneStep()
    {
        autoRotate = false;

        if (isRotating)
        {
            return;
        }

        StartCoroutine(RotateOneStep());
    }

    public void Rotate()
    {
        if (isRotating)
        {
            return;
        }

        StartCoroutine(RotateOneStep());
    }

    /// <summary>
    /// A negative cooldown, the default, keeps the current autoRotateCooldown; zero is accepted and
    /// means no wait between steps.
    /// </summary>
    public void SetAutoRotate(bool value, float cooldown = -1)
    {
        autoRotate = value;
        if (cooldown >= 0)
        {
            autoRotateCooldown = cooldown;
        }
    }

    public IEnumerator RotateOneStep()
    {
        isRotating = true;

        float time = 0f;
        Quaternion startRot = transform.rotation;
        // Multiplying on the right applies the step about the object's own local axis, so 90 with
        // Y adds a quarter turn around its current up, whatever its present facing.
        Quaternion endRot = startRot * Quaternion.Euler(rotationAxis * rotateAmount);

        while (time < rotateTime)
        {
            time += Time.deltaTime;
            // The clamp stops the last frame from overshooting: with rotateTime 1 and time
            // reaching 1.02, normalized becomes 1 and the curve is read at its end.
            float normalized = Mathf.Clamp01(time / rotateTime);
            float curveValue = curve.Evaluate(normalized);

            transform.rotation = Quaternion.Slerp(startRot, endRot, curveValue);
            yield return null;
        }

        // Snapping to the exact target keeps float error from piling up over many steps.
        transform.rotation = endRot;

        // The flag is cleared before the cooldown, so Rotate or MoveOneStep can start a step
        // during the wait; the check after the wait then skips the chained step.
        isRotating = false;

        if (autoRotate)
        {
            yield return new WaitForSeconds(autoRotateCooldown);

            if (isRotating == false)
            {
                StartCoroutine(RotateOneStep());
            }
        }
    }
}
