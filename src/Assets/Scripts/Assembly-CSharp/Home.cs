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
            Health component = collision.transform.GetComponent<Health>();
            if (component)
            {
                component.regenerate = true;
            }
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.transform.tag.Equals("Player"))
        {
            Health component = collision.transform.GetComponent<Health>();
            if (component)
            {
                component.regenerate = false;
            }
        }
    }

    private void UpdateHeartUI()
    {
        heartImage.fillAmount = health.health / health.maxHealth;
    }
}
