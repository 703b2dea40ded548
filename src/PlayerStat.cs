/*
 * Holds the player stats that other scripts read or lower, and each frame handles death, the
 * basic-attack timer and floating damage numbers. Health loss is found by comparing lifePlayer
 * with previousLife, so damage dealt elsewhere only needs to subtract from lifePlayer.
 */
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine;

public class PlayerStat : MonoBehaviour
{
    // Player stat
    public float speed;
    public float jumpPower;
    public float maxLifePlayer;
    public float lifePlayer;
    float previousLife;
    public float atkPlayer;
    public float atkSpell;
    public float atkSpeed;
    public float lootRange;
    public int xp;
    public int level;

    public GameObject sword;
    public Animator animatorBasicAttack;
    float attackTimer;
    GameObject newDamageText;
    public GameObject damageText;

    public void Start()
    {
        lifePlayer = maxLifePlayer;
        previousLife = lifePlayer;
    }

    // Update is called once per frame
    public void Update()
    {
        
        if(lifePlayer <= 0)
        {
            SceneManager.LoadScene("Menu");
        }

        BasicAttack();

         if(lifePlayer != previousLife)
        {   
            float damage = previousLife - lifePlayer;
            ShowDamage(damage);
            previousLife = lifePlayer;
        }
        
    }
    
    public void BasicAttack()
    {
        // atkSpeed is the interval between attacks: with 0.5, the animator flag is true for one
        // frame roughly every half second and false the rest of the time.
        if (attackTimer >= atkSpeed){
            animatorBasicAttack.SetBool("BasicAttack", true);
            attackTimer = 0;
        }
        else
        {
          animatorBasicAttack.SetBool("BasicAttack", false);  
        }
        attackTimer += Time.deltaTime;

    }

     public void ShowDamage(float damage)
    {
        newDamageText = Instantiate(damageText, transform.position, Quaternion.identity);
        // The red text rises one unit per second and is destroyed after 1.5 seconds. The prefab
        // needs a TextMesh and a Rigidbody2D.
        newDamageText.GetComponent<TextMesh>().text = "-" + damage.ToString();
        newDamageText.GetComponent<Rigidbody2D>().velocity = Vector3.up;
        newDamageText.GetComponent<TextMesh>().color = Color.red;
        Destroy(newDamageText, 1.5f);
    }

}
