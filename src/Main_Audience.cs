/*
 * Drives one audience member's Animator. It picks a random look at start, and lets callers switch
 * it to look 7, set the Engaged state or raise a Cheer flag. A once-per-second tick in Update
 * lowers the flag again when its cooldown runs out.
 */
using UnityEngine;

public class main_audience : MonoBehaviour {
    Animator b_animator;
    bool b_flagoff;
    float b_deltatime;
    int b_elapsed, b_cooldown;
 
    // Use this for initialization
    void Start ()
    {
        b_animator = GetComponent<Animator>();
        AudienceInit ();
        b_flagoff = false;
    }

    // Update is called once per frame
    void Update ()
    {
        b_deltatime += Time.deltaTime;
        // Resetting to 0 rather than subtracting 1 drops any leftover fraction, so each tick takes
        // at least one full second.
        if(b_deltatime >= 1.0)
        {
            b_elapsed ++;
            b_deltatime = 0.0f;
            if(b_cooldown > 0)
                b_cooldown --;
            else
                b_animator.SetBool("Flagging", false);
        }
    }

    // Initializes audience members with randomized sprites
    public void AudienceInit()
    {
        // The integer overload excludes the upper bound, so only types 1 to 6 are picked and 7
        // stays reserved for MeguminInit.
        int randnum = Random.Range(1, 7);
        b_animator.SetInteger("AudienceType", randnum);
    }

    public void MeguminInit()
    {
        b_animator.SetInteger("AudienceType", 7);
    }

    public void Engaged(bool disengage)
    {
        if(!disengage)
            b_animator.SetBool("Engaged", true);
        else
            b_animator.SetBool("Engaged", false);
    }

    public void Cheer()
    {
        b_flagoff = true;
        b_animator.SetBool("Flagging", b_flagoff);
        // With 2 the flag survives two ticks (2→1, 1→0) and is cleared on the third, about 2 to 3
        // seconds after the cheer.
        b_cooldown = 2;
    }
}
