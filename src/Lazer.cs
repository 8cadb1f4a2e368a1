/*
 * Each frame sets the line's first point to the origin and its second to the point hit by a
 * physics ray along the object's forward direction, or 5000 units along that direction when
 * nothing is hit.
 */
using UnityEngine;

public class Lazer : MonoBehaviour {

    private LineRenderer lazerLine;

    // Use this for initialization
    void Start () {
        lazerLine = GetComponent<LineRenderer>();
    }
	
	// Update is called once per frame
	void Update () {
        lazerLine.SetPosition(0, Vector2.zero);

        RaycastHit hit;
        if(Physics.Raycast(transform.position, transform.forward, out hit))
        {
            if (hit.collider)
            {
                lazerLine.SetPosition(1, hit.point);
            }
        }else
        {
            lazerLine.SetPosition(1, transform.forward * 5000);
        }
    }
}
