using UnityEngine;

public class EnemyMovement : MonoBehaviour
{
    public Transform player;
    public float speed;

    // Update is called once per frame
    void Update()
    {
        // Needs player set before the first frame. Stops exactly on it and never overshoots.
        transform.position = Vector3.MoveTowards(transform.position, player.position, speed * Time.deltaTime);
    }
}
