using UnityEngine;

public class ParallaxBackground : MonoBehaviour
{
    float length, startpos;
    public GameObject cam;
    public float parallaxEffect;

    // Start is called before the first frame update
    void Start()
    {
        startpos = transform.position.x;
        // length is measured here but nothing reads it.
        length = gameObject.GetComponent<SpriteRenderer>().bounds.size.x;
    }

    void FixedUpdate()
    {
        // Moves parallaxEffect units per camera unit; for example 0.5 with the camera at x 10
        // shifts the layer 5.
        transform.position = new Vector3(startpos + cam.transform.position.x * parallaxEffect, transform.position.y, transform.position.z);
    }
}
