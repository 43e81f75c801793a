/*
 * Inspector data for Spawner: each Wave holds Spawn entries, a spawn count and the delay between
 * spawn attempts.
 */
using System;
using UnityEngine;

[Serializable]
public struct Spawn
{
    public GameObject enemyPrefab;
    public int spawnChance;
}

[Serializable]
public struct Wave
{
    [SerializeField]
    public Spawn[] spawns;
    public int size;
    public float spawnDelay;
}
