/*
 * Runs an endless coroutine that waits breakTime, then makes one spawn attempt per wave
 * spawnDelay, placing enemies at random spawn points as children of this object. Each attempt
 * rolls 0–99 once and spawns the first Spawn whose spawnChance is at least the roll, or nothing.
 * Once a wave's size is reached it moves to the next wave, wrapping back to the first. On an
 * object tagged Enemy Spawner it also waits until no enemies remain, then waits breakTime more.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Spawner : MonoBehaviour
{
    private void Start()
    {
        StartCoroutine(spawnWaves());
    }

    private IEnumerator spawnWaves()
    {
        float timer = breakTime;
        int spawnedEnemies = 0;
        int i = 0;
        while (true)
        {
            if (timer > 0f)
            {
                timer -= Time.deltaTime;
                yield return null;
            }
            else
            {
                timer = enemyWaves[i].spawnDelay;
                int randomChance = UnityEngine.Random.Range(0, 100);
                foreach (Spawn spawn in enemyWaves[i].spawns)
                {
                    // For example, with chances 30 then 100 and a roll of 45, the first entry
                    // fails and the second spawns. Entries are checked in order, so their order
                    // matters.
                    if (randomChance <= spawn.spawnChance)
                    {
                        Instantiate(spawn.enemyPrefab, spawnPoints[UnityEngine.Random.Range(0, spawnPoints.Count)].position, Quaternion.identity, gameObject.transform);
                        spawnedEnemies++;
                        break;
                    }
                }
                if (spawnedEnemies >= enemyWaves[i].size)
                {
                    i++;
                    Debug.Log("Next wave number: "+i);
                    spawnedEnemies = 0;
                    if (i > enemyWaves.Count - 1)
                    {
                        i = 0;
                    }
                    if (gameObject.tag.Equals("Enemy Spawner")) {
                        while (Player.Instance.CurrentEnemies.Count>0)
                        {
                            yield return null;
                        } 
                        float og_break = breakTime;
                        while (og_break>0)
                        {
                            og_break -= Time.deltaTime;
                            yield return null;
                        }
                    }
                }
            }
        }
    }
    
    public List<Transform> spawnPoints = new List<Transform>();
    
    [SerializeField]
    public List<Wave> enemyWaves = new List<Wave>();
    public float breakTime;
}
