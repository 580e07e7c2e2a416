/*
 * Rolls this object back and forth around its level forward direction, using the player's gravity
 * to define up. All tilt settings are static, so callers change them through AssignData,
 * RemoveTiltingData and StartLerpToDisabled without holding a reference. Update reads those
 * settings each frame, but only while isActive is true. A sine wave drives strength01, which picks
 * an angle between the current minimum and maximum, scaled by magnitude and by Perlin noise
 * sampled at the object's position.
 */
using NaughtyAttributes;
using UnityEngine;

public class TiltingSystem : MonoBehaviour
{
  private static TiltData disabledData;
  [ShowNonSerializedField] public static bool isActive = false;

  /// <summary>
  /// targetData is what the lerp moves toward, and currentData is what Update uses. currentData is
  /// always its own object, so writing to it never changes disabledData or a caller's data.
  /// </summary>
  private static TiltData targetData;
  private static TiltData currentData;

  #region Lerping Variables

  private static bool isLerping;
  private static float lerpTimer;
  private static float lerpDuration;

  #endregion

  #region "Noise"

  [Header("Noise Settings")]
  public float maximumNoiseLimitation = 0.0f;
  public float noiseSampleFrequency;
  public float noiseDebug = 0.0f;

  #endregion

  private float MinAngle => currentData.AngleMinMax.x;
  private float MaxAngle => currentData.AngleMinMax.y;

  /// <summary>
  /// For example, limits (10, 30), strength01 0.5, magnitude 2 and noise 0.8 give 20 * 2 * 0.8 = 32
  /// degrees.
  /// </summary>
  private float Angle => Mathf.Lerp(MinAngle, MaxAngle, strength01) * currentData.magnitude * NoiseValue();

  [Range(0f, 1f), ShowNonSerializedField] public static float strength01;

  private Vector3 PlayerGravity => PlayerController.Instance.Gravity;
  private Vector3 GravityDirection => PlayerGravity.normalized;

  private Vector3 Up => -GravityDirection;
  private Vector3 Forward => Vector3.ProjectOnPlane(transform.forward, Up).normalized;

  private float sin, timer;

  private float _speed;

  [System.Serializable]
  public class TiltData
  {
    public Vector2 AngleMinMax;
    public float magnitude;
    public float speed;
    public bool missiles;
  }

  private void Awake()
  {
    disabledData = new TiltData
    {
        speed = 1.0f,
        magnitude = 0.0f,
        AngleMinMax = Vector2.zero,
        missiles = false
    };

    targetData = disabledData;
    currentData = new TiltData
    {
      speed = disabledData.speed,
      magnitude = disabledData.magnitude,
      AngleMinMax = disabledData.AngleMinMax,
      missiles = disabledData.missiles,
    };

    MissileHits();
  }

  private void Update()
  {
    if (!isActive)
    {
      return;
    }

    if (isLerping)
    {
      lerpTimer += Time.deltaTime;
      // With a zero duration, a positive timer divided by zero is infinity, so the next active
      // frame snaps straight to the target.
      float lerpProgress = lerpTimer / lerpDuration;

      if (lerpProgress >= 1.0f)
      {
        currentData.magnitude = targetData.magnitude;
        currentData.AngleMinMax = targetData.AngleMinMax;
        currentData.speed = targetData.speed;
        currentData.missiles = targetData.missiles;
        isLerping = false;
      }
      else
      {
        // Each frame blends from the value already blended, so the values close in faster than
        // linearly before the snap at progress 1. missiles is not blended and only switches at the
        // end.
        currentData.magnitude = Mathf.Lerp(currentData.magnitude, targetData.magnitude, lerpProgress);
        currentData.AngleMinMax = Vector2.Lerp(currentData.AngleMinMax, targetData.AngleMinMax, lerpProgress);
        currentData.speed = Mathf.Lerp(currentData.speed, targetData.speed, lerpProgress);
      }
    }

    _speed = Mathf.Lerp(_speed, currentData.speed, Time.deltaTime * 3f);
    timer += Time.deltaTime * _speed;

    sin = Mathf.Sin(timer);

    // Maps the sine from -1..1 to 0..1, so sin 0 gives 0.5, the midpoint between the angle limits.
    strength01 = Mathf.InverseLerp(-1f, 1f, sin);
    Quaternion lookRot = Quaternion.LookRotation(Forward, Up);

    Vector3 axis = (lookRot * Vector3.forward);
    Quaternion horizontalOffset = Quaternion.AngleAxis(Angle, axis);
    transform.rotation = horizontalOffset * lookRot;
  }

  public static TiltData GetData()
  {
    return currentData;
  }

  public static void AssignData(TiltData newData)
  {
    // Stores a copy, so the caller can change its object afterwards. With no lerp running, the
    // values apply at once; during a lerp, the lerp carries currentData toward this new target.
    targetData = new TiltData
    {
        speed = newData.speed,
        magnitude = newData.magnitude,
        AngleMinMax = newData.AngleMinMax,
        missiles = newData.missiles,
    };

    if (!isLerping)
    {
      currentData.speed = newData.speed;
      currentData.magnitude = newData.magnitude;
      currentData.AngleMinMax = newData.AngleMinMax;
      currentData.missiles = newData.missiles;
    }
  }

  public static void RemoveTiltingData()
  {
    targetData = disabledData;
    if (!isLerping)
    {
      currentData.speed = disabledData.speed;
      currentData.magnitude = disabledData.magnitude;
      currentData.AngleMinMax = disabledData.AngleMinMax;
      currentData.missiles = disabledData.missiles;
    }
  }

  public static void StartLerpToDisabled(float duration)
  {
    targetData = disabledData;
    isLerping = true;
    lerpTimer = 0f;
    lerpDuration = duration;
  }

  public static void HardResetData()
  {
    // Update overwrites strength01 from the sine on its next active frame, so this value only
    // holds while the system is inactive.
    strength01 = 0.0f;
  }

  private float NoiseValue()
  {
    float noise = Mathf.PerlinNoise((transform.position.x * noiseSampleFrequency), (transform.position.z * noiseSampleFrequency));
    // Remaps the Perlin output so the multiplier never drops below maximumNoiseLimitation. With a
    // limit of 0.5, raw noise of 0.4 becomes 0.7.
    noise = Mathf.Lerp(maximumNoiseLimitation, 1.0f, noise);
    noiseDebug = noise;
    return noise;
  }

  private void MissileHits()
  {
    
  }
}
