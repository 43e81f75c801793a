/*
 * The player follows the mouse cursor in world space. Each frame it selects the nearest registered
 * enemy, fires a bullet at it while the left mouse button is held, and fades its colour and scale
 * toward its health fraction. Enemies add and remove themselves in CurrentEnemies. BulletUpgrade
 * sets the cloned Bullet's stats and attackDelay. Touching the House marks the player safe, which
 * blocks shooting, and loops the heal sound and effect until contact ends.
 */
using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

public class Player : SerializedMonoBehaviour
{
    public static Player Instance;
    public List<Enemy> CurrentEnemies = new List<Enemy>();
    private Enemy nearestEnemy;
    private bool canAttack = true;
    public SpriteMask[] masks;
    public Bullet bullet;
    private Health health;
    public Gradient healthGradient;
    public SpriteRenderer playerGraphic;
    public SpriteRenderer playerAura;
    public float attackDelay;
    [HideInInspector]
    public bool safe;
    public AudioClip healSound;
    public AudioClip shootSound;
    public AudioClip powerUp;
    public AudioSource source;

    private void Awake()
    {
        Instance = this;
        health = GetComponent<Health>();
        Cursor.visible = false;
    }

    private void Start()
    {
        // Score.instance is set in Score's Awake, which still completes even though Score
        // deactivates its own object there.
        Score.instance.OnEndGame.AddListener(End);
    }

    private void Update()
    {
        Movement();
        Scan();
        Attack();
        HealthChanges();
    }

    private void End()
    {
        foreach (SpriteMask mask in masks)
        {
            mask.enabled = false;
        }
    }

    private void HealthChanges()
    {
        playerGraphic.color = Color.Lerp(playerGraphic.color, healthGradient.Evaluate(health.health / health.maxHealth), Time.deltaTime * 5f);
        playerAura.color = Color.Lerp(playerAura.color, healthGradient.Evaluate(health.health / health.maxHealth), Time.deltaTime * 5f);
        // For example, health 50 of 100 gives 0.5, so the player shrinks toward half size. With
        // the factor deltaTime*5, it closes about 8% of the remaining gap per frame at 60 fps.
        float healthRatio = health.health / health.maxHealth;
        Vector2 targetScale = new Vector2(healthRatio, healthRatio);
        transform.localScale = Vector2.Lerp(transform.localScale, targetScale, Time.deltaTime * 5f);
    }

    private void Movement()
    {
        transform.position = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    private void Scan()
    {
        nearestEnemy = NearestEnemy();
        if (nearestEnemy)
        {
            nearestEnemy.SetSelected();
        }
    }

    private void Attack()
    {
        if (!safe && Input.GetKey(KeyCode.Mouse0) && canAttack && nearestEnemy)
        {
            Instantiate(bullet, transform.position, transform.rotation).Init(nearestEnemy.transform);
            Debug.Log("Attacked!!");
            source.PlayOneShot(shootSound);
            // canAttack stays false for attackDelay seconds, limiting fire to one shot per delay.
            StartCoroutine(AttackDelay());
        }
    }

    private IEnumerator AttackDelay()
    {
        canAttack = false;
        yield return new WaitForSeconds(attackDelay);
        canAttack = true;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.transform.CompareTag("House"))
        {
            safe = true;
            source.clip = healSound;
            source.loop = true;
            source.Play();
            health.StartHealEffect();
        }
        if (collision.transform.CompareTag("PowerUp"))
        {
            source.PlayOneShot(powerUp);
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.transform.CompareTag("House"))
        {
            safe = false;
            source.Stop();
            health.EndHealEffect();
        }
    }

    private Enemy NearestEnemy()
    {
        float nearestSqrDistance = float.PositiveInfinity;
        Enemy nearest = null;
        if (CurrentEnemies.Count > 0)
        {
            // Destroyed entries compare as false and are skipped. Squared distance avoids a square
            // root and keeps the same order.
            foreach (Enemy enemy in CurrentEnemies)
            {
                if (enemy)
                {
                    float sqrDistance = (transform.position - enemy.transform.position).sqrMagnitude;
                    if (sqrDistance < nearestSqrDistance)
                    {
                        nearestSqrDistance = sqrDistance;
                        nearest = enemy;
                    }
                }
            }
        }
        // The previous selection is cleared only when a new nearest enemy exists; the same enemy
        // can be deselected here and selected again in Scan.
        if (nearest && nearestEnemy)
        {
            nearestEnemy.Deselect();
        }
        return nearest;
    }
}
