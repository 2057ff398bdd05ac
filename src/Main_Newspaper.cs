/*
 * Slides the object toward the point given to Move at 10 units per second; Reset stops the slide
 * and snaps it to a position.
 */
using UnityEngine;

public class main_newspaper : MonoBehaviour {
    private bool moving;
    private Vector3 place;

	private void Update()
    {
        if(moving)
            transform.position = Vector3.MoveTowards(transform.position, place, 10.0f * Time.deltaTime);
	}

    public void Move(Vector3 towards)
    {
        moving = true;
        place = towards;
    }

    public void Reset(Vector3 towards)
    {
        moving = false;
        transform.position = towards;
    }
}
