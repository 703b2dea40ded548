/*
 * Keeps the pivot on the player and turns it by orbitManager.speed degrees per second about world
 * Z, e.g. 180 gives half a turn each second.
 */
using UnityEngine;

public class OrbitPivotManager : MonoBehaviour
{
    float rotate;
    float speed;
    public GameObject player;
    public OrbitManager orbitManager;

    // Update is called once per frame
    void Update()
    {
        speed = orbitManager.speed;
        transform.position = player.transform.position;
        rotate = Time.deltaTime * speed;
        transform.Rotate(0, 0, rotate, Space.World);
    }
}
