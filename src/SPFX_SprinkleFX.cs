using UnityEngine;

/// <summary>
/// Launches a short-lived particle with one impulse at start and destroys it after one second. The
/// push direction and strength, and whether the sprite fades, depend on the object's name and tag.
/// </summary>
public class spfx_sprinkleFX : MonoBehaviour
{
    private float t_delta;
    private string b_tag;
    private bool b_fadetrue;

	// Use this for initialization
	void Start ()
    {
        b_tag = gameObject.tag;
        b_fadetrue = false;

        // A random x with y fixed at 1 scatters default particles sideways while still sending
        // them upward.
        float t_x = Random.Range(-1.0f,1.0f);
        float t_force = 100f;
        Vector3 t_vec3 = new Vector3(t_x,1,0);

        #region gameObject selection
            // Names containing fx_flaunt go straight up with force 80 and fade. Other particles
            // keep the random scatter at 100, except g_1UP (straight up) and g_fSuccess (straight
            // up at 120, with the flaunt animation).
            if(!gameObject.name.Contains("fx_flaunt"))
            {
                if(b_tag == "g_1UP")
                {
                    t_vec3.x = 0;
                }
                
                if(b_tag == "g_fSuccess")
                {
                    GetComponent<Animator>().SetTrigger("flaunt");
                    t_vec3.x = 0;
                    t_force = 120f;
                }
            }
            else
            {
                b_fadetrue = true;
                t_vec3.x = 0;
                t_force = 80f;
            }
        #endregion

        // Normalizing makes the impulse equal t_force whatever x was; (1,1,0) becomes about
        // (0.71,0.71,0).
        t_vec3.Normalize();
        GetComponent<Rigidbody2D>().AddForce(t_vec3 * t_force);
	}
	
	// Update is called once per frame
	void Update () {
        t_delta += Time.deltaTime;
        if(t_delta >= 1.0f)
            Destroy(gameObject);
        else if(b_fadetrue)
        {
            Vector4 t_alpha = GetComponent<SpriteRenderer>().color;
            // Alpha drops 2.5 per second, so an opaque sprite is invisible after 0.4 s, before the
            // one-second destroy.
            t_alpha.w -= 2.5f * Time.deltaTime;
            GetComponent<SpriteRenderer>().color = t_alpha;
        }
	}
}
