/*
 * Runs the title menu. It tracks the highlighted button index 0–3 from vertical input, or from
 * mouse hover, which start_ButtonController writes into the public fields. ButtonA acts on that
 * selection, and PrepareStart moves the camera to a second window where ButtonA loads
 * TutorialStage and ButtonB loads MainFile. b_waitInput true means navigation is open; each move
 * closes it, and the menu repaints highlights until t_delta runs out, limiting a held stick to one
 * step per 0.5 seconds.
 */
using UnityEngine;

public class start_GameController : MonoBehaviour {
    public GameObject[] b_buttons;
    public GameObject b_camera;
    
    public int b_currentSelect;
    public bool b_waitInput;

    private int b_windowCount;
    private float t_delta;

	// Initialize the values upon opening start_Default Scene.
	void Start () {
        b_windowCount = 0;
        t_delta = 0.5f;
	}
	
	// Update is called once per frame
	void Update () {
        // Checked before the ButtonA block below, so the press that opens the window does not also
        // load a scene in that same frame.
        if(b_windowCount == 1)
        {
            if(Input.GetButtonDown("ButtonA"))
                UnityEngine.SceneManagement.SceneManager.LoadScene("TutorialStage");
            if(Input.GetButtonDown("ButtonB"))
                UnityEngine.SceneManagement.SceneManager.LoadScene("MainFile");
        }

        if(Input.GetButtonDown("ButtonA"))
        {
            // Once the second window is open, ButtonA ignores the menu selection, and PrepareStart
            // does nothing there.
            if(b_windowCount == 1 || b_windowCount == 2)
                PrepareStart();
            else if(b_currentSelect == 0)
                PrepareStart();
            else if(b_currentSelect == 2)
                GotoCredits();
            else if(b_currentSelect == 3)
                ExitGame();
        }

        if(Input.GetAxisRaw("Vertical") > 0 || Input.GetAxisRaw("Vertical") < 0)
        {
            if(b_waitInput)
            {
                float axisInput = Input.GetAxisRaw("Vertical");

                b_waitInput = false;
                t_delta = 0.5f;

                if(axisInput > 0)
                {
                    // Up lowers the index and wraps 0 to 3.
                    b_currentSelect--;

                    if(b_currentSelect < 0)
                        b_currentSelect = 3;

                    // Enable to skip unavailable buttons when selecting
                    for(int ctr = 0; ctr < b_buttons.Length; ctr++)
                    {
                        // Each unavailable button pushes the index one further. From 2 with button
                        // 1 unavailable, up lands on 0.
                        if(!b_buttons[b_currentSelect].GetComponent<start_ButtonController>().bt_available)
                            b_currentSelect--;
                        else
                            continue;
                    }
                }
                else
                {
                    b_currentSelect++;

                    if(b_currentSelect > 3)
                        b_currentSelect = 0;

                    // Enable to skip unavailable buttons when selecting
                    for(int ctr = 0; ctr < b_buttons.Length; ctr++)
                    {
                        if(!b_buttons[b_currentSelect].GetComponent<start_ButtonController>().bt_available)
                            b_currentSelect++;
                        else
                            continue;
                    }
                }
            }
        }

        // An index pushed past either end is wrapped here, and the highlight refresh and countdown
        // wait until the next frame.
        if(b_currentSelect < 0)
            b_currentSelect = 3;
        else if(b_currentSelect > 3)
            b_currentSelect = 0;
        else if(!b_waitInput)
        {
            // Repainted every frame while navigation is closed, so mouse hover, which only closes
            // it, also updates the highlight.
            for(int ctr = 0; ctr < b_buttons.Length; ctr++)
            {
                if(ctr == b_currentSelect)
                    b_buttons[ctr].GetComponent<start_ButtonController>().ChangeSprite(true);
                else
                    b_buttons[ctr].GetComponent<start_ButtonController>().ChangeSprite(false);
            }

            t_delta -= Time.deltaTime;
            if(t_delta < 0.0f)
                b_waitInput = true;
        }
    }

    public void PrepareStart()
    {
        // Only the first call moves the camera to x 20; later calls leave the window count at 1.
        if(b_windowCount != 1)
        {
            b_camera.transform.position = new Vector3(20.0f, 0.0f, -10.0f);
            b_windowCount = 1;
        }
    }

    public void GotoCredits()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("CreditScreen");
    }

    public void ExitGame()
    {
        Application.Quit();
    }
}
