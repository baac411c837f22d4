/*
 * Pairs an AI prefab with how many of it a wave spawns.
 */
using System;
using UnityEngine;

[Serializable]
public class WaveAi
{
    public GameObject prefab;
    public int numberToSpawn;

    public WaveAi(GameObject prefab, int numberToSpawn)
    {
        this.prefab = prefab;
        this.numberToSpawn = numberToSpawn;
    }
}
