/*
 * Publishes the single Home instance that enemies and pickups use as their target. It keeps a
 * heart image filled to the Home's health fraction. It turns regeneration on for the Player's
 * Health while the two touch and off when they separate.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Home : MonoBehaviour
{
    public static Home Instance;
    public Image heartImage;
    private Health health;

    private void Awake()
    {
        Instance = this;
        health = GetComponent<Health>();
        health.onHealthChange.AddListener(UpdateHeartUI);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.transform.tag.Equals("Player"))
        {
            Health playerHealth = collision.transform.GetComponent<Health>();
            if (playerHealth)
            {
                playerHealth.regenerate = true;
            }
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.transform.tag.Equals("Player"))
        {
            Health playerHealth = collision.transform.GetComponent<Health>();
            if (playerHealth)
            {
                playerHealth.regenerate = false;
            }
        }
    }

    private void UpdateHeartUI()
    {
        // For example, health 30 of maxHealth 120 fills the image to 0.25.
        heartImage.fillAmount = health.health / health.maxHealth;
    }
}
