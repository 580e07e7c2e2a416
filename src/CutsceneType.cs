/*
 * Four cutscene kinds; intro is zero and the default value.
 */
using UnityEngine;

public enum CutsceneType
{
    intro,
    grave,
    wellroom,
    demoEnding
}
