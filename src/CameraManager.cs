using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public GameObject player;
    public int offset;
    // Update is called once per frame
    void Update()
    {
        // Z is replaced by offset so the camera stays back from the 2D plane while tracking x and
        // y.
        transform.position = new Vector3(player.transform.position.x, player.transform.position.y, offset);
    }
}
