/*
 * Runs the base key pickup, then sets the player's candle light to enableLight.
 */
using UnityEngine;

public class CandlePickup : KeyPickup
{
    [SerializeField] private bool enableLight = true;

    public override void Interact()
    {
        base.Interact();
        PlayerData.instace.SetCandleLight(enableLight);
    }
}
