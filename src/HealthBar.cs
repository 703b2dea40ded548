/*
 * Mirrors the player's life on a UI slider, taking the maximum once from maxLifePlayer at start
 * and the current value every frame.
 */
using UnityEngine.UI;
using UnityEngine;

public class HealthBar : MonoBehaviour
{
    public Slider slider;
    public GameObject player;
    public PlayerStat playerStat;
    public void Start()
    {
        slider.maxValue = playerStat.maxLifePlayer;
    }
    public void Update()
    {
        slider.value = playerStat.lifePlayer;
    }
}
