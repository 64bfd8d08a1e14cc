using UnityEngine;

public class ParallaxBackground : MonoBehaviour
{
    float lenght, startpos;
    public GameObject cam;
    public float parallaxEffect;

    // Start is called before the first frame update
    void Start()
    {
        startpos = transform.position.x;
        // lenght is measured here but nothing reads it.
        lenght = gameObject.GetComponent<SpriteRenderer>().bounds.size.x;
    }

    void FixedUpdate()
    {
        // Moves parallaxEffect units per camera unit; for example 0.5 with the camera at x 10
        // shifts the layer 5.
        float temp = (cam.transform.position.x * parallaxEffect);
        transform.position = new Vector3(startpos + temp, transform.position.y, transform.position.z);
    }
}
