/*
 * A pickup that moves straight toward the Home on each physics step and heals whichever object it
 * touches. It gives PlayerHealValue to the Player or HomeHealValue to the House, emits a particle
 * burst, then destroys itself. Since it heads for the Home, the player must intercept it to be
 * healed.
 */
using UnityEngine;

public class HealthPickup : MonoBehaviour
{
    private void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        currentTarget = Home.Instance.transform;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.transform.CompareTag("Player"))
        {
            Health playerHealth = collision.transform.GetComponent<Health>();
            if (playerHealth)
            {
                playerHealth.ChangeHealth(PlayerHealValue);
                playerHealth.QuickEmit();
            }
            // The pickup is destroyed even if the object it touched has no Health.
            Destroy(gameObject);
        }
        if (collision.transform.CompareTag("House"))
        {
            Health homeHealth = collision.transform.GetComponent<Health>();
            if (homeHealth)
            {
                homeHealth.ChangeHealth(HomeHealValue);
                homeHealth.QuickEmit();
            }
            Destroy(gameObject);
        }
    }

    private void FixedUpdate()
    {
        Movement();
    }

    private void Movement()
    {
        if (currentTarget)
        {
            Vector3 direction = currentTarget.position - transform.position;
            rb.velocity = direction.normalized * speed;
        }
    }

    private Rigidbody2D rb;
    private Transform currentTarget;
    public float speed;
    public float HomeHealValue;
    public float PlayerHealValue;
}
