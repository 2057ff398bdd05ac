using UnityEngine;

/// <summary>
/// Fires a bullet by zeroing its Rigidbody2D velocity and applying one force along the given
/// direction, and removes it on colliding with g_Player or g_Border.
/// </summary>
public class spfx_bulletBehav : MonoBehaviour
{
    const float BULLET_SPEED = 300f;

    public void ShootTowards(Vector2 direction)
    {
        TrailRenderer t_trail = GetComponent<TrailRenderer>();
        t_trail.sortingLayerName = "Foreground";
        t_trail.sortingOrder = 0;

        Rigidbody2D bulletBody = GetComponent<Rigidbody2D>();
        // Clearing velocity first keeps earlier motion from adding to the new shot.
        bulletBody.velocity = new Vector2();
        // Force scales with the direction's length: a unit vector gives 300 and (2,0) gives 600.
        bulletBody.AddForce(direction * BULLET_SPEED);
    }

    void OnCollisionEnter2D(Collision2D collided)
    {
        // Temporary collision mechanic to avoid 'held down' bug                
        if(collided.collider.tag == "g_Player" || collided.collider.tag == "g_Border")
        {
            Debug.Log("collided with " + collided.collider.tag);
            Destroy(this.gameObject);
        }
    }
}
