using UnityEngine;

/// <summary>
/// One component serves three tutorial props, chosen by the Object string, and each reports to the
/// tutorial_stageManager on _MainGame. A barrel falls at 2 units per second and is removed on
/// reaching y -2 or on hitting the player. A spotlight clears the stage when the player enters it,
/// and a dummy advances the tutorial when a flourish hits it.
/// </summary>
public class tutorial_checkpoints : MonoBehaviour {
    public string Object;
    private tutorial_stageManager stageManager;
    private tutorial_playerController player;
    private float triggerTime;
    private bool triggered;

	// Use this for initialization
	void Start ()
    {
        stageManager = GameObject.Find("_MainGame").GetComponent<tutorial_stageManager>();
        player = GameObject.Find("Player").GetComponent<tutorial_playerController>();
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Only a triggered spotlight sets triggerTime, so it is removed about 2 seconds after the
        // player enters it.
        if(triggerTime > 0.0f)
        {
            triggerTime -= Time.deltaTime;

            if(triggerTime < 0.0f && triggered)
                Destroy(this.gameObject);  
        }

        if(Object == "barrel")
        {
            Vector3 t_ypos = transform.position;
            t_ypos.y -= 2.0f * Time.deltaTime;
            transform.position = t_ypos;

            // A barrel that reaches the floor counts as dodged, lowering the barrel count and
            // advancing the tutorial.
            if(transform.position.y <= -2.0f)
            {
                stageManager.tt_barCount--;
                stageManager.ProgressForward();
                Destroy(this.gameObject);
            }
        }
	}

    void OnTriggerEnter2D(Collider2D trigger)
    {
        if(Object == "spotlight" && trigger.tag == "Player")
        {
            triggerTime = 2.0f;
            triggered = true;
            // Raises the spotlight's draw order so it shows above other sprites during its last 2
            // seconds.
            GetComponent<SpriteRenderer>().sortingOrder = 3;
            stageManager.StageClear();
        }

        if(Object == "dummy" && trigger.tag == "g_Flourish")
        {
            stageManager.ProgressForward();
            Destroy(this.gameObject);
        }
    }

    void OnCollisionEnter2D(Collision2D collided)
    {
        if(Object == "barrel" && collided.collider.tag == "Player")
        {
            // A barrel that hits the player also lowers the count but stuns the player instead of
            // advancing the tutorial.
            stageManager.tt_barCount--;
            player.stunPlayer();
            Destroy(this.gameObject);
        }
    }
}
