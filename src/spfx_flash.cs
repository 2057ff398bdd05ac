using UnityEngine;

public class spfx_flash : MonoBehaviour
{
    private float delta; 

	// Use this for initialization
	void Start ()
    {
        // The flash lasts a quarter second; changeToSmoke only changes the animation and does not
        // extend this.
        delta = 0.25f;
	}
	
	// Update is called once per frame
	void Update ()
    {
        delta -= Time.deltaTime;
        if(delta <= 0.0f)
            Destroy(this.gameObject);
	}

    public void changeToSmoke()
    {
        GetComponent<Animator>().SetTrigger("smoke");
    }
}
