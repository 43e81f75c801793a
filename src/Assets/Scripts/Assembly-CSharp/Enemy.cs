/*
 * An enemy that registers itself in the Player's enemy list, picks either the Home or the Player
 * at random as its target, and moves straight at it on each physics step. Touching the House or
 * the Player deals its damage to that object's Health and then kills the enemy. Touching an
 * EndGame object kills it without dealing damage. When it is destroyed it leaves the list and
 * plays the shared death sound. Health's death event spawns its particle effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Enemy : MonoBehaviour
{
    private void Awake()
    {
        selectedIcon.SetActive(false);
        rb = GetComponent<Rigidbody2D>();
        health = GetComponent<Health>();
        // The listener is added in Awake so the effect plays whether the enemy dies from bullets
        // or from killSelf.
        health.onDeath.AddListener(SpawnDeathEffect);
    }

    private void Start()
    {
        if (Player.Instance)
        {
            // An enemy spawned while no Player exists never registers and has no target.
            Player.Instance.CurrentEnemies.Add(this);
            targets.Add(Home.Instance.transform);
            targets.Add(Player.Instance.transform);
            // Random.Range with int bounds excludes the upper bound, so the index is 0 (Home) or 1
            // (Player).
            currentTarget = targets[UnityEngine.Random.Range(0, targets.Count)];
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.transform.CompareTag("House") || collision.transform.CompareTag("Player"))
        {
            if (canMove)
            {
                Health targetHealth = collision.transform.GetComponent<Health>();
                if (targetHealth)
                {
                    targetHealth.ChangeHealth(-damage);
                }
            }
            health.killSelf();
        }
        if (collision.transform.CompareTag("EndGame"))
        {
            health.killSelf();
        }
    }

    private void Movement()
    {
        if (canMove && currentTarget)
        {
            Vector3 direction = currentTarget.position - transform.position;
            rb.velocity = direction.normalized * speed;
        }
    }

    private void FixedUpdate()
    {
        Movement();
    }

    private void OnDestroy()
    {
        if (Player.Instance)
        {
            Player.Instance.CurrentEnemies.Remove(this);
        }
        SoundManager.Instance.PlayDeathEffect();
    }

    private void SpawnDeathEffect()
    {
        if (deathParticle)
        {
            Instantiate(deathParticle, transform.position, Quaternion.identity);
        }
    }

    public void SetSelected()
    {
        selectedIcon.SetActive(true);
    }

    public void Deselect()
    {
        selectedIcon.SetActive(false);
    }

    [SerializeField]
    private GameObject selectedIcon;
    [SerializeField]
    private float damage;
    [SerializeField]
    private float speed;
    public int points;
    private Rigidbody2D rb;
    public GameObject deathParticle;
    private List<Transform> targets = new List<Transform>();
    private bool canMove = true;
    private Health health;
    private Transform currentTarget;
}
