using UnityEngine;

// Placed on top of Bull to determine if the Flourishes themselves were successful.
public class spfx_flourish : MonoBehaviour
{
    public Vector2 direction;
    public string grade;
    
    main_BullBehaviour bull_script;
    main_GameController game_master;

    Vector3 original_position;
    float dist_travelled;
    private float dist_max;
    private float time_max;

	// Use this for initialization
	void Start ()
    {
        dist_max = 0.8f;
        time_max = 0.5f;

        original_position = transform.position;
        // Converting degrees to radians, and rotated direction
        float direct = ((Mathf.Atan2(direction.y, direction.x) * 180) / Mathf.PI) - 90;
        transform.rotation = Quaternion.Euler(0, 0, direct);

        // Tutorial Stage workaround
        if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "TutorialStage")
        {
            bull_script = GameObject.Find("g_Bull").GetComponent<main_BullBehaviour>();
            game_master = GameObject.Find("_MainGame").GetComponent<main_GameController>();
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        // The object's lifetime is based on time and the distance it's travelled
        time_max -= Time.deltaTime;
        // Distance from the spawn point in the XY plane. The flourish ends after 0.5 seconds or
        // 0.8 units, whichever comes first.
        dist_travelled = Mathf.Abs(Mathf.Sqrt(Mathf.Pow(transform.position.x - original_position.x, 2) + Mathf.Pow(transform.position.y - original_position.y, 2)));
        if(time_max <= 0.0f || dist_travelled > dist_max)
            Destroy(gameObject);
	}

    void LateUpdate()
    {
        // Init must set one of these three grades before the first LateUpdate, otherwise the
        // flourish removes itself.
        if(grade != "NORMAL" && grade != "PERFECT" && grade != "OVERCHARGE")
        {
            Debug.Log("Error: Flourish grade not recognized");
            Destroy(this.gameObject);
        }
    }

    void OnTriggerEnter2D(Collider2D obj_other)
    {
        if(obj_other.tag == "g_Bull")
        {
            // The real bull takes the graded stun, while a clone is simply killed off. Either way
            // the flourish is consumed below.
            if(obj_other.GetComponent<main_BullBehaviour>() != null)
            {
                // Hitting the bull while it is ready to charge adds 200 bonus points on top of the
                // stun. It is read before the stun, which clears it.
                if(bull_script.b_readyCharge == true)
                    game_master.BonusPoints(200);

                bull_script.Stunned(grade, transform.position);
            }
            else if(obj_other.GetComponent<main_BullCloneBehaviour>() != null)
                obj_other.GetComponent<main_BullCloneBehaviour>().KillOff();

            Destroy(this.gameObject);
        }
    }

    public void Init(string getGrade, Vector2 getDirection)
    {
        grade = getGrade;
        direction = getDirection;
        
        // Tints the sprite by grade: yellow for PERFECT, red for OVERCHARGE, white for anything
        // else.
        if(getGrade == "PERFECT")
            gameObject.GetComponent<SpriteRenderer>().color = new Color(1f, 0.9f, 0f, 1f);   
        else if(getGrade == "OVERCHARGE") 
            gameObject.GetComponent<SpriteRenderer>().color = new Color(1f, 0f, 0f, 1f);              
        else
            gameObject.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
    }
}
