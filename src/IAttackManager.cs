/*
 * Contract with one parameterless Attack method and no return value.
 */
using UnityEngine;

public interface IAttackManager
{ 
    void Attack();
}
