/*
 * Takes a spawn point out of the SpawnEnnemyManager search by retagging it while an Obstacle
 * overlaps it, and tags it SpawnPoint again once the obstacle leaves.
 */
using UnityEngine;

public class SpawnPointManager : MonoBehaviour
{
    public void OnTriggerStay2D(Collider2D collision)
    {
        if(collision.tag == "Obstacle")
         {
             transform.gameObject.tag = "DisableSpawnPoint";
         }
    }

    public void OnTriggerExit2D(Collider2D collision)
    {
        if(collision.tag == "Obstacle")
         {
             transform.gameObject.tag = "SpawnPoint";
         }
    }
}
