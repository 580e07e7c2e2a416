using UnityEngine;

/// <summary>
/// Marks the hanging pig that can press pressure plates (ARCHIVEDPressurePlate).
/// </summary>
public class HangingPig : MonoBehaviour
{
}
