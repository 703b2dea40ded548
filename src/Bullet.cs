/*
 * Spins this object about the world Z axis and, whenever its timer passes calldown seconds, fires
 * a volley of four bullet prefabs from four spawn points. Update raises isShooting and FireBullet
 * consumes it in the same frame, so one flag carries exactly one volley.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public float calldown;
    public float speed;
    public GameObject bullet;
    private bool isShooting;
    public Transform[] spawnPoint;
    public float rotationSpeed;
    private float timer;
    float rotation;

    void Update()
    {
        // The comparison is strict: with calldown 2, the volley fires on the first frame the timer
        // exceeds 2, and counting then restarts from zero.
        if (timer > calldown)
        {
            isShooting = true;
            timer = 0;
        }
        FireBullet();
        timer += Time.deltaTime;
        rotation = Time.deltaTime * rotationSpeed;
        transform.Rotate(0, 0, rotation, Space.World);
    }

    private void FireBullet()
    {
        if (isShooting)
        {
            // Needs at least four spawn points and a Rigidbody2D on the prefab. Velocities use
            // this object's rotated up and right axes, so the cross pattern turns with it.
            GameObject newBullet = Instantiate(bullet, spawnPoint[0].transform.position, Quaternion.identity);
            newBullet.GetComponent<Rigidbody2D>().velocity = (transform.up * speed);
            
            GameObject newBullet1 = Instantiate(bullet, spawnPoint[1].transform.position, Quaternion.identity);
            newBullet1.GetComponent<Rigidbody2D>().velocity = (transform.right * speed);
            
            GameObject newBullet2 = Instantiate(bullet, spawnPoint[2].transform.position, Quaternion.identity);
            newBullet2.GetComponent<Rigidbody2D>().velocity = (-transform.up * speed);
           
            GameObject newBullet3 = Instantiate(bullet, spawnPoint[3].transform.position, Quaternion.identity);
            newBullet3.GetComponent<Rigidbody2D>().velocity = (-transform.right * speed);
            
            isShooting = false;
        }
    }
}
