/*
 * Plays a fire effect whose lifetime grows as the bull's HP falls. Update counts it down into the
 * Animator's TimeLeft value, and the object destroys itself when time runs out or the bull's HP
 * reaches zero.
 */
using UnityEngine;

public class spfx_fire : MonoBehaviour
{
    GameObject b_bull;
    Animator b_animator;

    const float FIRE_LIFETIME_DEFAULT = 4.0f;
    const float HP_MODIFIER = 3.0f, TIMELEFT_MIN = 5.0f, TIMELEFT_MAX = 7.0f;
    float fire_lifetime = FIRE_LIFETIME_DEFAULT;

	// Use this for initialization
	void Start ()
    {
        b_bull = GameObject.FindGameObjectWithTag("g_Bull");
        b_animator = GetComponent<Animator>();
        b_animator.SetTrigger("isFire");

        // Depending on Bull's HP, the lifetime of the animation increases
        float t_hpPercentage = (float)b_bull.GetComponent<main_BullBehaviour>().hp_base;
        // Lower HP lengthens the fire: hp_base 40 adds 3 × 0.6 = 1.8 to the 4-second default,
        // giving 5.8.
        fire_lifetime += (HP_MODIFIER) * ((100.0f - t_hpPercentage) / 100.0f);

        Debug.Log(fire_lifetime);
        // Clamped to 5–7 seconds. Any hp_base above about 66.7 yields under 5 and is raised to 5,
        // and the formula only passes 7 when hp_base is negative.
        if(fire_lifetime < TIMELEFT_MIN)
            fire_lifetime = TIMELEFT_MIN;
        else if(fire_lifetime > TIMELEFT_MAX)
            fire_lifetime = TIMELEFT_MAX;
	}
	
	// Update is called once per frame
	void Update ()
    {
        if(fire_lifetime > 0.0f)
        {
            fire_lifetime -= Time.deltaTime;
            b_animator.SetFloat("TimeLeft", fire_lifetime);
        }
        else
            Destroy(gameObject);
	}

    void LateUpdate()
    {
        if(b_bull.GetComponent<main_BullBehaviour>().hp_base <= 0.0f)
            Destroy(this.gameObject);
    }
}
