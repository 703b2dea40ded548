/*
 * An enemy projectile: touching a player-tagged collider subtracts atk from its PlayerStat life
 * and removes the projectile, and touching an Obstacle only removes it.
 */
using UnityEngine;

public class BulletShooted : MonoBehaviour
{
    public float atk;
    public void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "player")
        {
            col.GetComponent<PlayerStat>().lifePlayer -= atk;
            Destroy(gameObject);
        }
        if(col.tag == "Obstacle")
        {
            Destroy(gameObject);
        }
    }
}
