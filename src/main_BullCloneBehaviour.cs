using UnityEngine;

/// <summary>
/// A shadow clone that tracks the player until it is sent charging, then vanishes on a wall or
/// flourish hit.
/// </summary>
public class main_BullCloneBehaviour : MonoBehaviour {
    
    public GameObject b_smoke;

    private SpriteRenderer b_sprite;
	private Rigidbody2D b_rigidbody;
	private Animator b_animator;
    private bool b_charging;
    private GameObject pp_player;

    // Use this for initialization
    void Start () {

        b_sprite = GetComponent<SpriteRenderer>();
		b_rigidbody = GetComponent<Rigidbody2D>();
		b_animator = GetComponent<Animator>();
        b_charging = false;
        b_animator.SetInteger("Bulltype", 6);

        pp_player = GameObject.Find("g_Player");

        //prepare
        GameObject tempSmoke = Instantiate(b_smoke, transform.position, Quaternion.identity);
        tempSmoke.GetComponent<spfx_flash>().changeToSmoke();
    }
	
	// Update is called once per frame
	void Update () {

        //flip direction if not charging
        if (!b_charging)
        {
            if (transform.position.x < pp_player.transform.position.x) b_sprite.flipX = true;
            else b_sprite.flipX = false;
        }

	}

    void OnCollisionEnter2D (Collision2D collided)
    {
        // Hitting a wall heals the real bull by 0.5; hitting a flourish does not. A clone already
        // killed off (disabled) counts no second contact in the same step.
        if (enabled && (collided.collider.tag == "g_Border" || collided.collider.tag == "g_Flourish"))
        {

            if (collided.collider.tag == "g_Border")
            {
                //real bull gets +0.5 health if a clone gets solid hit!
                GameObject.Find("g_Bull").GetComponent<main_BullBehaviour>().AdjustHealth(0.5f, false);
            }

            // visual indicator that this was a clone
            KillOff();
        }
    }


    //charge towards thee player
    public void ChargeTowards(float force)
    {
        Vector2 direction;
        direction = new Vector2((pp_player.transform.position.x - transform.position.x), (pp_player.transform.position.y - transform.position.y));
        direction.Normalize();

        //flip corresponding to player
        if (direction.x > 0)
        {
            b_sprite.flipX = true;
        }
        else
        {
            b_sprite.flipX = false;
        }

        // charge
        b_rigidbody.AddForce(direction * force);
        b_charging = true;
    }


    // dissapear with a lot of visual effects
    public void KillOff()
    {
        if (!enabled) return;
        enabled = false;

        //decrease clone count
        GameObject.Find("g_Bull").GetComponent<main_BullBehaviour>().kgb_cloneCount -= 1;

        //make some cool smoke
        GameObject tempSmoke = Instantiate(b_smoke, transform.position, Quaternion.identity);
        tempSmoke.GetComponent<spfx_flash>().changeToSmoke();

        //destroy         
        DestroyObject(gameObject);
    }
}
