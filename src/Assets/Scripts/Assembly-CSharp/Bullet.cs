/*
 * A fired projectile that aims once, then flies straight and damages the first Enemy-tagged object
 * it hits. Update keeps pushing the Rigidbody2D along that direction. Hitting an enemy subtracts
 * damage through the enemy's Health and destroys the bullet. The coroutine started in Awake
 * destroys it after cleanupTimer seconds whatever happens.
 */
using System;
using System.Collections;
using UnityEngine;

public class Bullet : MonoBehaviour
{
    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        StartCoroutine(timer());
    }

    public void Init(Transform _target)
    {
        target = _target;
        // The aim is set only here, so the bullet does not steer afterwards and a target that
        // moves can be missed.
        transform.up = target.position - transform.position;
    }

    private void Update()
    {
        Movement();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.transform.tag.Equals("Enemy"))
        {
            collision.transform.GetComponent<Health>().ChangeHealth(-damage);
            Destroy(gameObject);
        }
    }

    private IEnumerator timer()
    {
        yield return new WaitForSeconds(cleanupTimer);
        Destroy(gameObject);
    }

    private void Movement()
    {
        if (rb)
        {
            rb.velocity = transform.up * speed;
        }
    }

    [SerializeField]
    private Transform target;
    public float damage;
    public float speed;
    public float cleanupTimer;
    private Rigidbody2D rb;
}
