/*
 * Goods entry keyed by a number-combination string, with a prefab and a visible stock list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public struct SpawnableGoods
{
    public string numberCombination;
    public GameObject goodsPrefab;
    public List<GameObject> visableStock;
}
