/*
 * Trap state whose Execute takes a DeathTrapController and returns an IEnumerator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public interface ITrapState
{
    IEnumerator Execute(DeathTrapController context);
}
