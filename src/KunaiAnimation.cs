using UnityEngine;

public class KunaiAnimation : MonoBehaviour
{
    public float blinkTime = 0.01f;
    private float nextBlink;

    private float angle = 90f;
    private int side = 1;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Rocks the knife 2 degrees per step between 70 and 110, centred on 90.
        if (Time.time > nextBlink)
        {
            nextBlink = Time.time + blinkTime;

            if (side == 1)
            {
                angle += 2f;
                // Exact equality holds because angle starts at 90 and only moves in steps of 2.
                if (angle == 110f)
                {
                    side = -1;
                }
            }
            else {
                angle -= 2f;
                if (angle == 70f)
                {
                    side = 1;
                }
            }
            transform.rotation = Quaternion.Euler(0f, 0f, angle);
        }    
    }
}
