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
            Health component = collision.transform.GetComponent<Health>();
            if (component)
            {
                component.ChangeHealth(PlayerHealValue);
                component.QuickEmit();
            }
            Destroy(gameObject);
        }
        if (collision.transform.CompareTag("House"))
        {
            Health component2 = collision.transform.GetComponent<Health>();
            if (component2)
            {
                component2.ChangeHealth(HomeHealValue);
                component2.QuickEmit();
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
            Vector3 a = currentTarget.position - transform.position;
            rb.velocity = a.normalized * speed;
        }
    }

    private Rigidbody2D rb;
    private Transform currentTarget;
    public float speed;
    public float HomeHealValue;
    public float PlayerHealValue;
}
