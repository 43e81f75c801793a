/*
 * A pickup that moves straight toward the Home on each physics step. Touching the House-tagged
 * object heals it by homeHealAmount and emits a particle burst. Touching the Player raises the
 * shared bullet stats through BulletUpgrade. Either contact destroys the pickup.
 */
using UnityEngine;

public class BulletPickup : MonoBehaviour
{
    private void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        // Home.Instance must already be set when this Start runs; Home assigns it in Awake.
        currentTarget = Home.Instance.transform;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.transform.CompareTag("House"))
        {
            Health homeHealth = collision.transform.GetComponent<Health>();
            if (homeHealth)
            {
                homeHealth.ChangeHealth(homeHealAmount);
                homeHealth.QuickEmit();
                Destroy(gameObject);
            }
        }
        if (collision.transform.CompareTag("Player"))
        {
            BulletUpgrade.Instance.UpgradeBullet();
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

    private Transform currentTarget;
    private Rigidbody2D rb;
    public float homeHealAmount;
    public float speed;
}
