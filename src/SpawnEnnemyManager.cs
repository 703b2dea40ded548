/*
 * Counts elapsed time, shows it rounded to two digits, and spawns enemies at random free spawn
 * points, moving to the next enemy type every 30 seconds. Past 130 seconds no window matches and
 * spawning stops.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class SpawnEnnemyManager : MonoBehaviour
{
   public GameObject[] spawnPoint; 
   public GameObject[] ennemy;
   private float timeSpawn;
   public float ennemyTimeSpawn;
   public Text textTime;
   public float time;

    public void Start(){
        time = 0.5f;
   }

    void Update()
    { 
      
      time += Time.deltaTime;
      textTime.text = time.ToString("00");

      if (time < 30)
      {
      SpawnEnnemy(0);   
      }

      if (time > 30 && time < 60)
      {
      SpawnEnnemy(1);   
      }
      if (time > 60 && time < 90)
      {
      SpawnEnnemy(2);   
      }
      if (time > 90 && time < 120)
      {
      SpawnEnnemy(3);   
      }
      if (time > 120 && time < 130)
      {
      SpawnEnnemy(4);   
      }

      
 
    }

    public void SpawnEnnemy(int ennemySelection)
    {
        // Spawns only when timeSpawn is exactly zero. That is its start value and the value it is
        // reset to after passing ennemyTimeSpawn, e.g. with 2, one enemy appears and the next
        // comes on the first call after the total passes 2.
        if(timeSpawn == 0){
            // The search is repeated for each spawn, so points retagged by SpawnPointManager are
            // left out. At least one spawn point must exist.
            spawnPoint = GameObject.FindGameObjectsWithTag("SpawnPoint");
            int i = UnityEngine.Random.Range(0, spawnPoint.Length);
            Vector3 ennemyPosition = new Vector3(spawnPoint[i].transform.position.x, spawnPoint[i].transform.position.y, 0);
            Instantiate(ennemy[ennemySelection], ennemyPosition, Quaternion.identity);
        }


        timeSpawn = timeSpawn + Time.deltaTime;

        if (timeSpawn > ennemyTimeSpawn){
            timeSpawn = 0f;
        }
    }

}
