using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Bull opponent state machine: each frame it either turns and waits for tm_nextReady to run out,
/// or charges for tm_charging seconds, then Recovery drains stamina (hp_base) and restarts the
/// wait. Game mechanics branch on the b_bullType string, so type names must match BullInit exactly.
/// </summary>
public class main_BullBehaviour : MonoBehaviour
{
	//timing cooldown
	public Randomizer tm_cooldown;
	//nextready shoot timer
	public float tm_nextReady;
	
	//how long it takes for bull to calm
	public int hp_calmDiff;
    public double hp_base = 100;
    public double hp_bullTypeMod;
    public double hp_mxStam;
    public double hp_mxFero;
    
	//magic circle for the eldiablo
	public SpriteRenderer b_magicCircle;
    public SpriteRenderer b_readyMenuIcon;
    public SpriteRenderer b_badge;
    public GameObject b_emotes;
    public GameObject b_health;
    public GameObject b_icon;
    public TextAsset b_flavourScript;
    public Text b_flavourinput;
    public Sprite[] b_badgeOptions;
    public GameObject b_lookat;
    public GameObject b_spawnFire;
    public GameObject b_spawnHitFX;
    public GameObject b_spawnShuriken;

    public float b_dist;
    public bool b_readyCharge = false;

    public string b_bullType;
	// creates GameObject for bulls clones for kagebushin
	public GameObject kgb_clone;
	// counts bullclones created {c is for count}
	public int kgb_cloneCount = 0;
	
    private main_GameController b_gameCont;
    private SpriteRenderer b_sprite;
    private SpriteRenderer b_shadow;
    private SpriteRenderer b_bubble;
    private SpriteRenderer b_sweat;
    private Rigidbody2D b_rigidbody;
    private Transform b_spriteholder;
    // set animator variable
    private Animator b_animator;
    private Animator b_emoticon;
    private Vector4 b_colour;
    private Vector3 b_selfPos;
    private Vector3 b_playPos;
    private Vector2 b_direction;
    private float b_angle;
    private float b_chargeForce;
    private string[] b_flavour;
    private bool b_wasStunned;
    //is bull tired?
    private bool b_tired = false;
    private float tm_charging;
    private float tm_deltaTime;
    private int tm_elapsed;
    private int tm_lockat;
    private bool hp_losing;
    private bool hp_adjusting;
    private double hp_drain;
    private double hp_ferocity;
    private int hp_calmTime;
    private int hp_angerLevel;
    private float pt_crowdFavour;
    private float pt_constantMod;
    private int pt_possPnts;
    private int pin_bounceCount;
    //fire timer BBQFIST
    private float bbq_fireTime;
    //fading bull
    private float pkb_fadeTime;

    
    private List<GameObject> kgb_clones;
    
    //possible spawn spots for the brs
    private Vector3[] kgb_spawnSpots;
    //what phase is the bull
    private int kgb_currentPhase = 1;
    //charge time of clones
    private float kgb_clonecharge;
    //is this supposed to be the phase of the bull
    private bool kgb_phaseClear = false;
    // sound fx charging
    public AudioClip sf_bullCharge;
    private AudioSource sf_source;
    private float sf_vol = 0.5f;

    // Use this for initialization
    void Start()
    {
        b_gameCont = GameObject.Find("_MainGame").GetComponent<main_GameController>();

        // Flavour text is split on '#', and BullInit reads indices 1 to 7, so the asset needs at
        // least eight sections or BullInit throws.
        b_flavour = b_flavourScript.text.Split('#');
        b_rigidbody = GetComponent<Rigidbody2D>();
        b_spriteholder = transform.FindChild("g_bullSprite");
        b_sprite = b_spriteholder.GetComponent<SpriteRenderer>();
        b_shadow = b_spriteholder.GetComponent<Transform>().FindChild("g_bullShadow").GetComponent<SpriteRenderer>();
        b_sweat = b_spriteholder.GetComponent<Transform>().FindChild("g_bullSweat").GetComponent<SpriteRenderer>();
        b_colour = b_sprite.color;
        // sets animator
        b_animator = b_spriteholder.GetComponent<Animator>();
        
        //play bubble animation for the bull
        b_emoticon = b_emotes.GetComponent<Animator>();

        b_bubble = b_emotes.GetComponent<SpriteRenderer>();

        // sets Sound effect source
        sf_source = b_gameCont.GetComponent<AudioSource>();

        // spawn spots for clones in phase 2
        // 1 is main bull's spawn place
        kgb_spawnSpots = new Vector3[] {  
            new Vector3(0f, 0f, 0f)
			, new Vector3(3f, -1f, 0f)
			, new Vector3(0f, 2f, 0f)
			, new Vector3(-3f, -1f,0f)
			, new Vector3(0f, -3f, 0f)
        };

        // clone list
        kgb_clones = new List<GameObject>();
		
		//initialize bull
		BullInit(GetComponent<main_BullBehaviour>().b_bullType, 1);
    }

    // Update is called once per frame
    void Update()
    {
		
		// allow game to count seconds 
        tm_deltaTime += Time.deltaTime;
        // Counts whole seconds for the calm timer; the leftover fraction is dropped, so tm_elapsed
        // runs slightly slower than real time.
        if (tm_deltaTime >= 1)
        {
            tm_elapsed++;
            tm_deltaTime = 0;
        }

        //find the player
        b_playPos = b_lookat.transform.position;


        //kill command
        if (Input.GetKeyDown(KeyCode.Delete)) KillTheBull();

        //flip walk animation vertically
        if ((b_playPos - transform.position).y > 0)
        {
            b_animator.SetBool("FacingUp", true);
        }
        else
        {
            b_animator.SetBool("FacingUp", false);
        }

        //update UI health icon
        b_icon.GetComponent<Animator>().SetFloat("Health", (float)hp_base);

        //adjust health count
        if (hp_adjusting)
        {
            // 9.2 is the full bar width set in BullInit, so toScale is the stamina fraction of it,
            // e.g. hp_base 50 with hp_mxStam 100 gives 4.6.
            float lim = 9.2f;
            float toScale = lim * (float)(hp_base / hp_mxStam);
            float currScale = b_health.transform.localScale.x;
            // The bar moves toward the target at one unit per second; the direction comes from the
            // last AdjustHealth call, not from comparing widths, so a gain flagged as a loss stops
            // at once.
            if (hp_losing)
            {
                if (currScale > toScale)
                {
                    currScale -= Time.deltaTime;
                    Vector3 temp = b_health.transform.localScale;
                    temp.x = currScale;
                    b_health.transform.localScale = temp;
                }
                else
                {
                    hp_adjusting = false;
                }
            }
            else
            {
                if (currScale < toScale)
                {
                    currScale += Time.deltaTime;
                    Vector3 temp = b_health.transform.localScale;
                    temp.x = currScale;
                    b_health.transform.localScale = temp;
                }
                else
                {
                    hp_adjusting = false;
                }
            }
        }

        // Waiting phase: the bull only turns and counts down while it is not charging and still
        // has stamina.
        if (!b_readyCharge && hp_base>0)
        {

            b_bubble.enabled = false;
            b_emoticon.SetBool("Empty", true);

			// flip bull depending on where he should charge at
            b_selfPos = transform.position;
            // Subtracting 90 degrees makes the bull's local up axis point at the player instead of
            // its right axis.
            b_angle = Mathf.Atan2((b_playPos.y - b_selfPos.y), (b_playPos.x - b_selfPos.x)) * Mathf.Rad2Deg - 90f;

            transform.rotation = Quaternion.Euler(0f, 0f, b_angle);
            // The sprite child is turned back to upright so only the parent rotates; facing is
            // shown through flipX instead.
            b_spriteholder.transform.rotation = Quaternion.Euler(0f, 0f, 0f);

            if ((b_playPos - transform.position).x <= 0)
            {
                b_sprite.flipX = false;
                b_sweat.flipX = false;
                b_bubble.flipX = true;
                b_emotes.transform.localPosition = new Vector3(-0.5f, 0.4f, 0);
            }
            else
            {
                b_sprite.flipX = true;
                b_sweat.flipX = true;
                b_bubble.flipX = false;
                b_emotes.transform.localPosition = new Vector3(0.5f, 0.4f, 0);
            }

            // looked at player to see if it needs attack
            if (tm_nextReady <= 0)
            {
                b_wasStunned = false;

                // While the player is still reacting to a hit, the charge is pushed back one
                // second at a time instead of starting.
                if (!b_lookat.GetComponent<main_PlayerController>().b_wasAttacked)
                {
                    b_readyCharge = true;
                    //finding direction to charge
                    b_direction.x = b_playPos.x - b_selfPos.x;
                    b_direction.y = b_playPos.y - b_selfPos.y;
                    b_direction.Normalize();
                    // Sets the charge length to 4 seconds whatever BullInit chose per type, since
                    // every charge from here uses this value.
                    tm_charging = 4;

                    //play charge sound for regular bulls
                    sf_source.PlayOneShot(sf_bullCharge, sf_vol);

                    ChargeRegular(b_direction, b_chargeForce);
                    MeasureDistance();
                }
                else
                {
                    tm_nextReady += 1;
                }
            }
            else
            {
                tm_nextReady -= Time.deltaTime;
                // The emote bubble shows up in the last 1.5 seconds before a charge as a warning,
                // and only once per wait because of the Empty check.
                if (tm_nextReady <= 1.5f)
                {
                    if (b_emoticon.GetBool("Empty"))
                    {
                        b_bubble.enabled = true;
                        b_emoticon.SetBool("Empty", false);
                    }
                }
            }
        }
		// else if bull is already charging
        else if (b_readyCharge)
        {
            if (tm_charging <= 0)
            {
                // When the charge timer runs out without a wall hit, the charge ends the same way
                // it does after a wall collision.
                Recovery(b_bullType);
            }
            else
            {
                tm_charging -= Time.deltaTime;

                // for Peka Bulls
                if (b_bullType == "PEEKABULL" || b_bullType == "SHINOBULL")
                {
                    // The fade speed grows by 0.5 after each Recovery, so later charges disappear
                    // faster; alpha never drops below 0.1.
                    b_colour.w -= pkb_fadeTime * Time.deltaTime;
                    if (b_colour.w <= 0.1f) b_colour.w = 0.1f;
                    b_sprite.color = b_colour;
                    b_shadow.enabled = false;
                    b_sweat.enabled = false;
                }
				
				// for fire bulls spawn fires
                if(b_bullType == "BARBULLKILL" || b_bullType == "ELDIABLO")
                {
                    if (bbq_fireTime <= 0)
                    {
                        Vector3 fireSpawn = transform.position;
                        fireSpawn.y -= 0.3f;
                        Instantiate(b_spawnFire, fireSpawn, Quaternion.identity);
                        // Fires drop every 0.1 seconds, 0.3 units under the bull's centre, so they
                        // land at its feet.
                        bbq_fireTime = 0.1f;
                    }
                    else
                    {
                        bbq_fireTime -= Time.deltaTime;
                    }
                }

                MeasureDistance();
            }
        }
		
		// calms down bull
        if (hp_calmTime < tm_elapsed)
        {
            // Every hp_calmDiff seconds ferocity drops by 0.5; Agitate resets this deadline.
            hp_calmTime = tm_elapsed + hp_calmDiff;
            hp_ferocity -= 0.5;
        }
        if (hp_ferocity < 0.1)
        {
            hp_ferocity = 0.1;
        }
        else if (hp_ferocity >= hp_mxFero)
        {
            // At the ferocity cap, anger goes up and ferocity starts over. Charge force grows by
            // 300 times the new level, so it adds up: +300, then +600, and so on.
            hp_ferocity = 0.1;
            hp_angerLevel++;
            b_chargeForce += 300 * hp_angerLevel;
        }

        // Runs every frame while stamina is at or below zero, which clamps a negative value to
        // exactly 0 so the equality check in LateUpdate can match.
        if (hp_base <= 0)
        {
            // killing the bull, again if needed
            KillTheBull();
            hp_base = 0;
        }

    }

    // Measured on the frame a charge begins and on each charging frame after it, so a dodge on
    // any of them scores by the bull's distance now.
    void MeasureDistance()
    {
        pt_constantMod = b_gameCont.pt_constantMod;
        pt_crowdFavour = b_gameCont.pt_crowdFavour;

        if (b_gameCont.pt_display)
        {
            b_dist = Mathf.Sqrt(Mathf.Pow(b_playPos.x - transform.position.x, 2) + Mathf.Pow(b_playPos.y - transform.position.y, 2));
            // Possible points go up as the bull gets closer to the player.
            pt_possPnts = (int)(pt_crowdFavour * pt_constantMod / b_dist);
            b_gameCont.ReceivePossPnts(pt_possPnts);
        }
    }

    void LateUpdate()
    {
        // if bull is kagebullshin
        if (b_bullType == "KAGEBULLSHIN" && kgb_currentPhase == 2)
        {
			// if ready to charge clones
            if (kgb_clonecharge > 0)
            {
                kgb_clonecharge -= Time.deltaTime;
            }
            // if there are still clones
			else if (kgb_cloneCount>0)
            {
                if (!kgb_phaseClear)
                {
                    GameObject[] allBulls = GameObject.FindGameObjectsWithTag("g_Bull");

                    sf_source.PlayOneShot(sf_bullCharge, sf_vol);

					// send bulls charging towards player
                    for (int i = 0; i < allBulls.Length; i++)
                    {
                        if (allBulls[i].GetComponent<main_BullCloneBehaviour>() != null) allBulls[i].GetComponent<main_BullCloneBehaviour>().ChargeTowards(b_chargeForce);
                    }

                    kgb_phaseClear = true;
                }
            }
            // return bull back to charging
			else
            {
                // Once every clone is gone, the bull goes back to single charges.
                kgb_clonecharge = 0;
                //change to phase 1 of attack
				kgb_currentPhase = 1; 
            }
        }

        //end of the day once the exhaust animation is done
        if (hp_base == 0)
        {
            // The day ends when the exhaust animation reaches one of these frames; the sprite
            // names have to match the animation's sprite names.
            if (b_sprite.sprite.name == "ExhaustSP_4")
            {
                EndOfDay();
            }
            if (b_sprite.sprite.name == "ExhaustSP_9")
            {
                EndOfDay();
            }
            if (b_sprite.sprite.name == "ExhaustSP_14")
            {
                EndOfDay();
            }
            if (b_sprite.sprite.name == "ExhaustSP_19")
            {
                EndOfDay();
            }
            if (b_sprite.sprite.name == "ExhaustSP_24")
            {
                EndOfDay();
            }
            if (b_sprite.sprite.name == "ExhaustSP_29")
            {
                EndOfDay();
            }
            if (b_sprite.sprite.name == "ExhaustSP_34")
            {
                EndOfDay();
            }
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // if its a border
        if (collision.gameObject.tag == "g_Border")
        {
            // if its shino or kage bull
            if (b_bullType == "SHINOBULL" || b_bullType == "KAGEBULLSHIN")
            {
				
				//make some kunais for funsies
                for (int k = 0; k < 8; k++)
                {
                    GameObject tempShuriken = Instantiate(b_spawnShuriken, transform.position, Quaternion.identity);
                    Vector2 spawnPlace = new Vector2(transform.position.x, transform.position.y);

                    // The eight compass directions, 45 degrees apart; the starting position
                    // assigned above is always overwritten.
                    if (k == 0) { spawnPlace.x = 1; spawnPlace.y = 0; }
                    if (k == 1) { spawnPlace.x = 1; spawnPlace.y = 1; }
                    if (k == 2) { spawnPlace.x = 0; spawnPlace.y = 1; }
                    if (k == 3) { spawnPlace.x = -1; spawnPlace.y = 1; }
                    if (k == 4) { spawnPlace.x = -1; spawnPlace.y = 0; }
                    if (k == 5) { spawnPlace.x = -1; spawnPlace.y = -1; }
                    if (k == 6) { spawnPlace.x = 0; spawnPlace.y = -1; }
                    if (k == 7) { spawnPlace.x = 1; spawnPlace.y = -1; }
                    spawnPlace.Normalize();
                    
					// throw them
                    tempShuriken.GetComponent<spfx_bulletBehav>().ShootTowards(spawnPlace);
                }

            }

            // A stunned bull sliding into a wall stops there rather than bouncing or recovering.
            if (b_wasStunned)
            {
                b_rigidbody.velocity = new Vector2(0, 0);
                b_wasStunned = false;
                return;
            }
            
			//bouncy bull bounces
			if (pin_bounceCount > 0)
            {
				// end for anger bouncing of the bull if he was bouncing before
                if (pin_bounceCount == 1)
                {
                    // The warning bubble comes up before the final bounce.
                    b_bubble.enabled = true;
                    b_emoticon.SetBool("Empty", false);
                }

                pin_bounceCount--;

                //bounce off borders
                GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                Vector2 normal = collision.contacts[0].normal;

                // Mirrors the charge direction across the wall normal to get the rebound path.
                b_direction = Vector3.Reflect(b_direction, normal);
                b_direction.Normalize();

                //collateral bull health damage
                double reduced = ((hp_drain + hp_ferocity) * hp_bullTypeMod)*-1;
                AdjustHealth(reduced, true);

                // Each bounce charge lasts 3 seconds.
                tm_charging = 3;
                ChargeRegular(b_direction,b_chargeForce);

            }
            else
            {
				//reset bouncing of the bulls
                if (b_bullType == "PINBULL")
                    pin_bounceCount = Random.Range(3, 5);
                if(b_bullType == "SHINOBULL")
                    pin_bounceCount = Random.Range(3, 5);
                if (b_bullType == "ELDIABLO")
					pin_bounceCount = 1;

                // A non-bouncing hit, or the last bounce, ends the charge.
                Recovery(b_bullType);
            }
        }
    }

    //recover stamina after a charge
    public void Recovery(string rec_from)
    {
        //variable drain w/ two types of modifiers
        double reduced = ((hp_drain + hp_ferocity) * hp_bullTypeMod) *-1;
        AdjustHealth(reduced, true);

		// cooldown before the bull can charge again
        if(b_bullType != "KAGEBULLSHIN")
            tm_nextReady = tm_lockat + tm_cooldown.Calculate();
        else
            tm_nextReady = tm_lockat;

        tm_charging = 0;
        b_readyCharge = false;
        b_rigidbody.velocity = new Vector2(0, 0);
        b_animator.SetInteger("Actions", 0);

        b_gameCont.ResetPoints();
        b_sprite.color = new Vector4(1f, 1f, 1f, 1f);
        b_shadow.enabled = true;

        //more tiredness at low health
        if (hp_base <= 30)
        {
            b_sweat.enabled = true;
            kgb_currentPhase = 2;
            if (!b_tired)
            {
                //go faster when tired
                b_chargeForce *= 1.2f;
                b_tired = true;
            }
        }
        else
        {
            kgb_currentPhase = 1;
            b_sweat.enabled = false;
        }
		
        //charge different amount of charges if kagebullshin
        if (b_bullType == "KAGEBULLSHIN") KageBushinNoJutsu();

        // The fade is captured only after the colour is reset to opaque, so the next fade starts
        // from full alpha.
        b_colour = b_sprite.color;
        pkb_fadeTime += 0.5f;
    }

    //get stunned when dodged
    public void Stunned(string grade, Vector3 from)
    {
        b_wasStunned = true;
        b_readyCharge = false;
        b_rigidbody.velocity = new Vector2(0, 0);
        b_animator.SetInteger("Actions", 0);

        b_gameCont.ResetPoints();
        b_shadow.enabled = true;
        b_sprite.color = new Vector4(1f, 1f, 1f, 1f);
        Instantiate(b_spawnHitFX, transform.position, Quaternion.identity);

        from.z = 0;
        from.Normalize();

        if (b_bullType == "KAGEBULLSHIN")
        {
            // A dodge on the real bull clears every clone.
            GameObject[] allBulls = GameObject.FindGameObjectsWithTag("g_Bull");
            foreach (GameObject i in allBulls)
            {
                if (i.GetComponent<main_BullCloneBehaviour>() != null) i.GetComponent<main_BullCloneBehaviour>().KillOff();
            }
            kgb_clones.Clear();
        }

        if (grade == "NORMAL")
        {
            hp_ferocity += 0.3;
            // The DUELIST cape gives about double the bonus for every grade.
            if (b_lookat.GetComponent<main_PlayerController>().b_capeType.CapeType != "DUELIST") b_gameCont.BonusPoints(80);
            else b_gameCont.BonusPoints(150);

            tm_nextReady = 1.5f;
            // Pushes away from the direction in 'from'; a stronger grade means bigger knockback.
            b_rigidbody.AddForce(from * -50);
            b_gameCont.AudienceCheer("NORMAL");
        }
        else if (grade == "PERFECT")
        {
            hp_ferocity += 0.5;
            if (b_lookat.GetComponent<main_PlayerController>().b_capeType.CapeType != "DUELIST") b_gameCont.BonusPoints(150);
            else b_gameCont.BonusPoints(300);

            tm_nextReady = 3;
            b_rigidbody.AddForce(from * -100);
            b_gameCont.AudienceCheer("PERFECT");
        }
        else if (grade == "OVERCHARGE")
        {
            hp_ferocity += 0.5;
            if (b_lookat.GetComponent<main_PlayerController>().b_capeType.CapeType != "DUELIST") b_gameCont.BonusPoints(100);
            else b_gameCont.BonusPoints(200);

            tm_nextReady = 1;
            b_rigidbody.AddForce(from * -80);
            b_gameCont.AudienceCheer("FLAUNT");
        }
    }

    //recover quick after a close dodge
    public void Agitate(string ag_form)
    {
        if (ag_form == "dodge")
        {
            hp_ferocity += 0.5;
        }
        else if (ag_form == "calm")
        {
            hp_ferocity -= 0.3;
        }

        // Any agitation delays the next calm-down tick by a full hp_calmDiff.
        hp_calmTime = tm_elapsed + hp_calmDiff;
    }

    //change health
    public void AdjustHealth(double amount, bool lostHealth)
    {
        // Callers send a negative amount for damage; the value is not clamped here, and Update
        // deals with zero or below.
        hp_base += amount;
        hp_losing = lostHealth;
        hp_adjusting = true;
    }

    //charge that occurs every time the bull bounces off walls O __ O
    private void ChargeRegular(Vector2 direction, float force)
    {
        //if bull is charging towards the right
        if (direction.x > 0)
        {
            b_sprite.flipX = true;
        }
        else
        {
            b_sprite.flipX = false;
        }

        b_gameCont.DisplayPnts(false, true);
        b_rigidbody.AddForce(direction * force);
        b_animator.SetInteger("Actions", 1);

        ///un-fade slowly if shino bull or pekabull
        if (b_bullType == "SHINOBULL" || b_bullType == "PEEKABULL") b_sweat.enabled = false;
        b_sprite.color = new Vector4(1f, 1f, 1f, 1f);
        b_shadow.enabled = true;
        b_colour = b_sprite.color;
        b_wasStunned = false;

        // Each charge of the real bull also clears any clones.
        GameObject[] allBulls = GameObject.FindGameObjectsWithTag("g_Bull");
        foreach (GameObject i in allBulls)
        {
            if (i.GetComponent<main_BullCloneBehaviour>() != null) i.GetComponent<main_BullCloneBehaviour>().KillOff();
        }
    }
	
	//kage bull shin clone technique
    private void KageBushinNoJutsu()
    {
		// if phase 2...?
        if (kgb_currentPhase != 1)
        {
			// poofs leftovers of kage
            GameObject tempSmoke = Instantiate(b_spawnHitFX, transform.position, Quaternion.identity);
			//create an animation for poof
            tempSmoke.GetComponent<spfx_flash>().changeToSmoke();

            //spawn spot for the real bull
            transform.position = kgb_spawnSpots[0];

            // The count is reset before spawning, so it ends at four.
            kgb_cloneCount = 0;

            //make squad of clones
            for (int i = 1; i < kgb_spawnSpots.Length; i++)
            {
                kgb_clones.Add(Instantiate(kgb_clone, kgb_spawnSpots[i], Quaternion.identity));
                kgb_cloneCount++;
                kgb_phaseClear = false;
            }

            kgb_clonecharge = 3;
        }

		// if phase 1...?
        else if (kgb_currentPhase == 1)
        {
            // Phase 1: the real bull takes one of the outer spots and clones fill the rest.
            kgb_clones.Clear();

            // randomize the same clone as the real bull bull
            int specialPlace = Random.Range(1,5);

			// create clones
            for (int i = 1; i < kgb_spawnSpots.Length; i++)
            {
                // spaawn the real boy so theres no enemies in one place
                if (i == specialPlace)
                {
                    GameObject tempSmoke = Instantiate(b_spawnHitFX, transform.position, Quaternion.identity);
                    GameObject tempSmoke2 = Instantiate(b_spawnHitFX, transform.position, Quaternion.identity);
                    tempSmoke.GetComponent<spfx_flash>().changeToSmoke();
                    tempSmoke2.GetComponent<spfx_flash>().changeToSmoke();
                    transform.position = kgb_spawnSpots[i];
                }
                else
                {
                    GameObject tempSmoke = Instantiate(b_spawnHitFX, transform.position, Quaternion.identity);
                    tempSmoke.GetComponent<spfx_flash>().changeToSmoke();
                    kgb_clones.Add(Instantiate(kgb_clone, kgb_spawnSpots[i], Quaternion.identity));
                }
            }
        }
    }

    private void KillTheBull()
    {
        // Zeroes stamina so Update, LateUpdate and the Dead animation all treat the bull as
        // exhausted.
        hp_base = 0;
        b_rigidbody.velocity = new Vector2(0, 0);
        // play kill animation
        b_animator.SetBool("Dead", true);
        // change layer to set so that he doesn't interact with the player
        gameObject.layer = 9;
    }
	
	//this is how a bull spawns when give. Gives it everything it needs to spawn
    public void BullInit(string para_type, float para_dayMod)
    {
		// Any day modifier below 6 becomes 1, so the extra force stays at 50 until then; day 8
		// gives 400.
		if (para_dayMod - 5 < 1) para_dayMod = 1f;

        float p_chargeForce = 50 * para_dayMod;


        //BULLY bull - regular base
        if (para_type == "BULLY")
        {
            pkb_fadeTime = 1;

            b_readyMenuIcon.sprite = b_badgeOptions[0];
            b_badge.sprite = b_badgeOptions[0];

            //get the flavour text for different bull types
            b_flavourinput.text = b_flavour[1];
            //choose whose animation to run
            b_animator.SetInteger("Bulltype", 0);

            //default force for first levels
            b_chargeForce = 1850 + p_chargeForce;

            //how different stamina drain is for different bulls
            hp_bullTypeMod = 1.0;


            tm_lockat = 6;
            tm_charging = 3;
            pin_bounceCount = 0;
        }

        //PINBULL - bouncey bouncey everywhere
        if (para_type == "PINBULL")
        {
            pkb_fadeTime = 1;

            b_readyMenuIcon.sprite = b_badgeOptions[1];
            b_badge.sprite = b_badgeOptions[1];

            b_flavourinput.text = b_flavour[2];
            b_animator.SetInteger("Bulltype", 2);

            //default force for first levels
            b_chargeForce = 1500 + p_chargeForce;

            //how different stamina drain is for different bulls
            hp_bullTypeMod = 0.5;

            //pause before next charge
            tm_lockat = 1;
            tm_charging = 3;

            //bullcount bouncebounce
            pin_bounceCount = 3;
        }

        //PEEKABULL - slow but fades when not looking
        if (para_type == "PEEKABULL")
        {
            pkb_fadeTime = 1;

            b_readyMenuIcon.sprite = b_badgeOptions[2];
            b_badge.sprite = b_badgeOptions[2];

            b_flavourinput.text = b_flavour[4];
            b_animator.SetInteger("Bulltype", 1);

            //default force for first levels
            b_chargeForce = 1800 + p_chargeForce;

            //how different stamina drain is for different bulls
            hp_bullTypeMod = 0.8;

            //pause before next charge
            tm_lockat = 5;
            tm_charging = 3;

            pin_bounceCount = 0;
        }

        //BARBULLKILL - uses crazy glue, spawns fire on floor
        if (para_type == "BARBULLKILL")
        {
            pkb_fadeTime = 1;

            b_readyMenuIcon.sprite = b_badgeOptions[3];
            b_badge.sprite = b_badgeOptions[3];

            b_flavourinput.text = b_flavour[3];
            b_animator.SetInteger("Bulltype", 3);

            //default force for first levels
            b_chargeForce = 1400 + p_chargeForce;

            //how different stamina drain is for different bulls
            hp_bullTypeMod = 0.7;

            //pause before next charge
            tm_lockat = 3;
            tm_charging = 5;

            //barbkill charge no bounce
            pin_bounceCount = 0;
        }

        //SHINOBULL - spawns kunai when hits wall and goes bouncey bouncey
        if (para_type == "SHINOBULL")
        {
            pkb_fadeTime = 1;

            b_readyMenuIcon.sprite = b_badgeOptions[4];
            b_badge.sprite = b_badgeOptions[4];

            b_flavourinput.text = b_flavour[6];
            b_animator.SetInteger("Bulltype", 4);

            //default force for first levels
            b_chargeForce = 1600 + p_chargeForce;

            //how different stamina drain is for different bulls
            hp_bullTypeMod = 0.5;

            //pause before next charge
            tm_lockat = 1;
            tm_charging = 4;

            pin_bounceCount = 3;
        }

        //ELDIABLO - spawns fire on bounce and bounces wherever
        if (para_type == "ELDIABLO")
        {
            pkb_fadeTime = 1;

            b_readyMenuIcon.sprite = b_badgeOptions[5];
            b_badge.sprite = b_badgeOptions[5];

            b_flavourinput.text = b_flavour[7];
            b_animator.SetInteger("Bulltype", 5);

            //default force for first levels
            b_chargeForce = 1500 + p_chargeForce;

            //how different stamina drain is for different bulls
            hp_bullTypeMod = 0.5;

            //pause before next charge
            tm_lockat = 1;
            tm_charging = 6;

            //spawns fire, one bounce
            pin_bounceCount = 1;
        }

        //KAGEBUSHIN - hard to know which one is the real one
        if (para_type == "KAGEBULLSHIN")
        {
            pkb_fadeTime = 1;

            b_readyMenuIcon.sprite = b_badgeOptions[4];
            b_badge.sprite = b_badgeOptions[4];

            b_flavourinput.text = b_flavour[5];
            b_animator.SetInteger("Bulltype", 6);

            //default force for first levels
            b_chargeForce = 1400 + p_chargeForce;

            //how different stamina drain is for different bulls
            hp_bullTypeMod = 0.6;

            //pause before next charge
            tm_lockat = 4;
            tm_charging = 6;

            pin_bounceCount = 0;

            //start phase 1 of bull
            kgb_currentPhase = 1;
        }


        //lock the camera for the kagebullshin only
        if (para_type == "KAGEBULLSHIN")
        {
            b_gameCont.LockCamera(true);
        }
        else
        {
            b_gameCont.LockCamera(false);
        }

        //turn on magic circle for eldiablo, turn it off for the rest
        if (para_type == "ELDIABLO")
            b_magicCircle.enabled = true;
        else
            b_magicCircle.enabled = false;

        tm_nextReady = 5f;
        // Base drain scales with type, e.g. PINBULL 0.5 gives 5.
        hp_drain = 10 * hp_bullTypeMod;
        hp_base = 100;
        hp_angerLevel = 0;

        b_health.transform.localScale = new Vector3(9.2f, 0.2f, 1f);
        b_sprite.color = new Vector4(1f, 1f, 1f, 1f);

        //set bulltype
        b_bullType = para_type;

        //start the first round
        b_sweat.enabled = false;
        b_wasStunned = false;
        b_rigidbody.velocity = new Vector2(0, 0);

        transform.position = new Vector3(7, 0f, 0f);
    }

    /// <summary>
    /// Stops the bull, clears the scene, and turns this component off until it is enabled again.
    /// </summary>
    public void EndOfDay()
    {

        b_gameCont.ClearScreen();

        //stop from moving
        b_rigidbody.velocity = new Vector2(0, 0);
        b_readyCharge = false;
        b_sprite.flipX = false;
        b_bubble.enabled = false;
        b_emoticon.SetBool("Empty", true);

        b_animator.SetBool("Dead", false);

        //collide with bullGigantoGO, but not with player until new levels spawn
        gameObject.layer = 12;

        //turn off self
        GetComponent<main_BullBehaviour>().enabled = false;
    }




}
