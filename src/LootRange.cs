/*
 * A trigger that follows the player and is scaled to lootRange every frame. Each xp-tagged object
 * it overlaps adds one experience and is destroyed, so raising lootRange widens the pickup area.
 */
using UnityEngine;

public class LootRange : MonoBehaviour
{
    public GameObject player;
    float radius;
    public PlayerStat playerStat;

    // Update is called once per frame
    public void Update()
    {   
        radius = playerStat.lootRange;

        transform.position = player.transform.position;

        transform.localScale = new Vector2(radius,radius);
    
        

    }

    public void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.tag == "xp")
        {
            playerStat.xp++;
            Destroy(collision.gameObject);
        }
    }
}
