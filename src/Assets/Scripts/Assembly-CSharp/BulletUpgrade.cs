/*
 * Keeps the current bullet stats between configured limits and copies them onto the Bullet that
 * the Player clones when firing, and onto the Player's attack delay. Awake sets every stat to its
 * minimum and publishes the instance. Start copies the values across, so Player's Awake must have
 * run first. BulletPickup calls UpgradeBullet when the player collects a pickup, and Health calls
 * BulletDowngrade whenever the player takes damage. Each call moves all four stats one increment
 * and clamps them. Because the Bullet that gets cloned is edited, only bullets fired afterwards
 * carry the new values.
 */
using UnityEngine;

public class BulletUpgrade : MonoBehaviour
{
    private void Awake()
    {
        Instance = this;
        currentBulletScale = minBulletScale;
        currentBulletDamage = minBulletDamage;
        currentBulletAttackSpeed = minBulletAttackSpeed;
        currentBulletSpeed = minBulletSpeed;
    }

    private void Start()
    {
        bullet = Player.Instance.bullet;
        Player.Instance.attackDelay = currentBulletAttackSpeed;
        bullet.transform.localScale = new Vector2(currentBulletScale, currentBulletScale);
        bullet.speed = currentBulletSpeed;
        bullet.damage = currentBulletDamage;
    }

    public void UpgradeBullet()
    {
        // A stat is skipped once it equals its cap; otherwise it takes one step and is clamped.
        // For example, scale 1.0 with increment 0.3 and max 1.5 goes to 1.3, then to 1.5 rather
        // than 1.6, then stays.
        if (currentBulletScale != maxBulletScale)
        {
            currentBulletScale += bulletScaleIncrement;
            if (currentBulletScale > maxBulletScale)
            {
                currentBulletScale = maxBulletScale;
            }
        }
        if (currentBulletDamage != maxBulletDamage)
        {
            currentBulletDamage += bulletDamageIncrement;
            if (currentBulletDamage > maxBulletDamage)
            {
                currentBulletDamage = maxBulletDamage;
            }
        }
        // This value is the delay between shots, so upgrading lowers it. maxBulletAttackSpeed is
        // the smallest delay and minBulletAttackSpeed the largest.
        if (currentBulletAttackSpeed != maxBulletAttackSpeed)
        {
            currentBulletAttackSpeed -= bulletAttackSpeedIncrement;
            if (currentBulletAttackSpeed < maxBulletAttackSpeed)
            {
                currentBulletAttackSpeed = maxBulletAttackSpeed;
            }
        }
        if (currentBulletSpeed != maxBulletSpeed)
        {
            currentBulletSpeed += bulletSpeedIncrement;
            if (currentBulletSpeed > maxBulletSpeed)
            {
                currentBulletSpeed = maxBulletSpeed;
            }
        }
        // The values are written back even when nothing changed, so the cloned Bullet and the
        // Player always match the current stats.
        bullet.transform.localScale = new Vector2(currentBulletScale, currentBulletScale);
        bullet.damage = currentBulletDamage;
        bullet.speed = currentBulletSpeed;
        Player.Instance.attackDelay = currentBulletAttackSpeed;
    }

    public void BulletDowngrade()
    {
        Debug.Log("Downgrading");
        if (currentBulletScale != minBulletScale)
        {
            currentBulletScale -= bulletScaleIncrement;
            if (currentBulletScale < minBulletScale)
            {
                currentBulletScale = minBulletScale;
            }
        }
        if (currentBulletDamage != minBulletDamage)
        {
            currentBulletDamage -= bulletDamageIncrement;
            if (currentBulletDamage < minBulletDamage)
            {
                currentBulletDamage = minBulletDamage;
            }
        }
        // Downgrading reverses the upgrade, so the delay grows back toward minBulletAttackSpeed,
        // which is its upper bound.
        if (currentBulletAttackSpeed != minBulletAttackSpeed)
        {
            currentBulletAttackSpeed += bulletAttackSpeedIncrement;
            if (currentBulletAttackSpeed > minBulletAttackSpeed)
            {
                currentBulletAttackSpeed = minBulletAttackSpeed;
            }
        }
        if (currentBulletSpeed != minBulletSpeed)
        {
            currentBulletSpeed -= bulletSpeedIncrement;
            if (currentBulletSpeed < minBulletSpeed)
            {
                currentBulletSpeed = minBulletSpeed;
            }
        }
        bullet.transform.localScale = new Vector2(currentBulletScale, currentBulletScale);
        bullet.damage = currentBulletDamage;
        bullet.speed = currentBulletSpeed;
        Player.Instance.attackDelay = currentBulletAttackSpeed;
    }

    public static BulletUpgrade Instance;
    public float minBulletScale;
    public float maxBulletScale;
    public float bulletScaleIncrement;
    public float minBulletDamage;
    public float maxBulletDamage;
    public float bulletDamageIncrement;
    public float minBulletAttackSpeed;
    public float maxBulletAttackSpeed;
    public float bulletAttackSpeedIncrement;
    public float minBulletSpeed;
    public float maxBulletSpeed;
    public float bulletSpeedIncrement;
    private float currentBulletScale;
    private float currentBulletDamage;
    private float currentBulletAttackSpeed;
    private float currentBulletSpeed;
    private Bullet bullet;
}
