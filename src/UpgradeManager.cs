/*
 * Runs the level-up choice: ChoseRandomlyUpgrade shows three distinct upgrade cards at three slots
 * and hands them to XpBar. Each button method applies its effect and then calls XpBar.Resume,
 * which hides the cards and restarts time.
 */
using System.Linq;
using System;
using UnityEngine.UI;
using UnityEngine;

public class UpgradeManager : MonoBehaviour
{
    public PlayerStat playerStat;
    public XpBar xpBar;
    public RectTransform[] spawnPoint;
    public RectTransform[] upgradeSelect;
    public GameObject[] spell;
    public GameObject unlockOrbital;
    public OrbitManager orbitManager;
    public GameObject increaseRadiusOrbital;
    public int a;
    public int b;
    public int c;
    public void ChoseRandomlyUpgrade()
    {
        //affiche 3 upgrade aléatoire
        upgradeSelect = GameObject.FindGameObjectsWithTag("upgrade").Select(o => o.GetComponent<RectTransform>()).Where(r => r != null).ToArray();

        a = UnityEngine.Random.Range(0, upgradeSelect.Length);

        upgradeSelect[a].gameObject.SetActive(true);

        upgradeSelect[a].localScale = new Vector3(1,1,0);

        upgradeSelect[a].position = spawnPoint[0].position;

        // Rerolls until each index is distinct. At least three cards must be found, or these loops
        // never end.
        do
        {
            b = UnityEngine.Random.Range(0, upgradeSelect.Length);

        } while (a == b);

        upgradeSelect[b].gameObject.SetActive(true);

        upgradeSelect[b].localScale = new Vector3(1,1,0);

        upgradeSelect[b].position = spawnPoint[1].position;

        do
        {
            c = UnityEngine.Random.Range(0, upgradeSelect.Length);

        } while (c == a || c == b);
        
        upgradeSelect[c].gameObject.SetActive(true);
        
        upgradeSelect[c].localScale = new Vector3(1,1,0);
       
        upgradeSelect[c].position = spawnPoint[2].position;


        // XpBar keeps these three so Resume can shrink exactly the cards that were shown.
        xpBar.upgradeSelect[0] = upgradeSelect[a];
        xpBar.upgradeSelect[1] = upgradeSelect[b];
        xpBar.upgradeSelect[2] = upgradeSelect[c];



    }

    public void IncreaseLootRange()
    {   
        playerStat.lootRange ++ ;
        xpBar.Resume();

    }

    public void UnlockOrbital()
    {   
        spell[0].SetActive(true);
        // The unlock card is destroyed so it cannot be offered again, and the radius upgrade
        // becomes available in its place.
        Destroy(unlockOrbital);
        increaseRadiusOrbital.SetActive(true);
        xpBar.Resume();
    }

    public void IncreaseGlobalDamage()
    {
        // Raises the multiplier used by basic attacks and the orbit, e.g. 1.0 to 1.1 turns a 5
        // attack into 5.5.
        playerStat.atkSpell = playerStat.atkSpell + 0.1f;
        xpBar.Resume();
    }

    public void IncreaseRadiusOrbital()
    {

        orbitManager.transform.localScale = orbitManager.transform.localScale + new Vector3(1,1,0);
        xpBar.Resume();
    }
}
