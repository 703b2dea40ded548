/*
 * Holds one enemy's health and contact damage, turns health changes into floating damage numbers,
 * and drops an xp pickup on death. Other scripts lower life directly, and Update compares it with
 * previousLife each frame to show the difference.
 */
using Unity;
using UnityEngine;

public class Ennemy1Stat : MonoBehaviour
{
    public float life;
    private float previousLife;
    public float atk;
    public float spawnSpeed;
    public SpawnEnnemyManager spawnEnnemyManager;
    public PlayerStat playerStat;
    public GameObject player;
    public GameObject xp;
    private Collider2D col;
    GameObject newDamageText;
    public GameObject damageText;

    public void Start()
    {   
        // Every enemy that starts overwrites the spawn manager's interval with its own spawnSpeed,
        // so the most recently started enemy sets the spawn pace.
        spawnEnnemyManager = GameObject.Find("SpawnEnnemyManager").GetComponent<SpawnEnnemyManager>();
        spawnEnnemyManager.ennemyTimeSpawn = spawnSpeed;
        player = GameObject.Find("Player");
        previousLife = life;
    }
    // Update is called once per frame
    public void Update()
    {
        if (life<=0)
        {
          Instantiate(xp, transform.position, Quaternion.identity);
          // Destroy takes effect at the end of the frame, so the damage check below still runs for
          // the killing blow.
          Destroy(gameObject);
        }
        if(life != previousLife)
        {   
            float damage = previousLife - life;
            ShowDamage(damage);
            previousLife = life;
        }

        col = GameObject.Find("Player").GetComponent<Collider2D>();
        Physics2D.IgnoreCollision(col, GetComponent<Collider2D>());
        
        
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "BasicAttack")
        {
        playerStat = GameObject.Find("Player").GetComponent<PlayerStat>();    
        // Damage is the player's base attack scaled by the spell multiplier, e.g. 5 × 1.2 removes
        // 6 life.
        life -= playerStat.atkPlayer * playerStat.atkSpell;
           
        }
    }
    
    public void OnTriggerStay2D(Collider2D collision)
    {
        // Runs on every physics step of contact, so atk is removed per step rather than per
        // second.
        if (collision.tag == "HitBoxPlayer")
        {
        playerStat = GameObject.Find("Player").GetComponent<PlayerStat>();    
        playerStat.lifePlayer -= atk;
           
        }
    }

    public void ShowDamage(float damage)
    {
        newDamageText = Instantiate(damageText, transform.position, Quaternion.identity);
        // The prefab needs a TextMesh and a Rigidbody2D. The white text rises one unit per second
        // and is removed after 1.5 seconds.
        newDamageText.GetComponent<TextMesh>().text = "-" + damage.ToString();
        newDamageText.GetComponent<Rigidbody2D>().velocity = Vector3.up;
        newDamageText.GetComponent<TextMesh>().color = Color.white;
        Destroy(newDamageText, 1.5f);
    }
}
