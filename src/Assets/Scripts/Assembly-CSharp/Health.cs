/*
 * Tracks a health value used by the Home, the Player and enemies. It raises onHealthChange on
 * every change, and onDeath when health reaches zero or killSelf is called. Any negative change on
 * an object that has a Player component also downgrades the bullet stats. An optional heal
 * particle system is cloned as a child and driven by the Start, End and QuickEmit methods.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class Health : MonoBehaviour
{
    private void Awake()
    {
        player = GetComponent<Player>();
        if (healEffect)
        {
            // The field is replaced by a child clone, so later Play, Stop and Emit calls act on
            // this object's own copy.
            healEffect = Instantiate(healEffect, transform.position, Quaternion.identity);
            healEffect.transform.parent = transform;
            healEffect.Stop();
            healEffect.Emit(1);
        }
    }

    private void Update()
    {
        if (regenerate)
        {
            // The change is scaled by frame time, so healthRegen is a per-second rate. For
            // example, 2 at 60 fps adds about 0.033 per frame.
            ChangeHealth(healthRegen * Time.deltaTime);
        }
    }

    public void StartHealEffect()
    {
        if (healEffect)
        {
            healEffect.Play();
        }
    }

    public void EndHealEffect()
    {
        if (healEffect)
        {
            healEffect.Stop();
        }
    }

    public void QuickEmit()
    {
        if (healEffect)
        {
            healEffect.Emit(10);
        }
    }

    public void ChangeHealth(float amount)
    {
        health += amount;
        onHealthChange.Invoke();
        if (player && amount < 0f)
        {
            BulletUpgrade.Instance.BulletDowngrade();
        }
        if (health > maxHealth)
        {
            health = maxHealth;
            return;
        }
        if (health <= 0f)
        {
            if (!gameObject.tag.Equals("Home") && !gameObject.tag.Equals("Player") && gameObject.tag.Equals("Enemy"))
            {
                Score.instance.addScore(gameObject.GetComponent<Enemy>().points);
                Destroy(gameObject);
            }
            onDeath.Invoke();
        }
    }

    public void killSelf()
    {
        Destroy(gameObject);
        onDeath.Invoke();
    }
    
    public float health;
    public float maxHealth;
    public float healthRegen;
    public bool regenerate;
    public ParticleSystem healEffect;
    public UnityEvent onHealthChange;
    public UnityEvent onDeath;
    private Player player;
}
