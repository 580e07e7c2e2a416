/*
 * Contract with a single parameterless OnLoad callback and no return value.
 */
using UnityEngine;

public interface ILoadable
{
    void OnLoad();
}
