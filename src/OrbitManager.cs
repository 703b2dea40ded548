/*
 * The damage source of the orbiting spell: an enemy entering its trigger loses atk times the
 * player's spell multiplier, e.g. 4 × 1.1 = 4.4. OrbitPivotManager reads speed to spin the orbit.
 */
using UnityEngine;

public class OrbitManager : MonoBehaviour
{
    public float speed;
    public float atk;
    Ennemy1Stat ennemy1Stat;
    PlayerStat playerStat;

    public void OnTriggerEnter2D(Collider2D col)
    {   
        
         playerStat = GameObject.Find("Player").GetComponent<PlayerStat>();
        if(col.tag == "ennemy")
        {
            ennemy1Stat = col.GetComponent<Ennemy1Stat>();
            ennemy1Stat.life = ennemy1Stat.life - (atk * playerStat.atkSpell);
        }
    }
}
