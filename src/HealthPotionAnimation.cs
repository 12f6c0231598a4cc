using UnityEngine;

public class HealthPotionAnimation : MonoBehaviour
{
    public float blinkTime = 0.3f;
    private float nextBlink;

    private float angle;
    private int side = 1;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Every blinkTime seconds, tilts by 2 degrees, swinging back and forth between -20 and 20.
        if (Time.time > nextBlink)
        {
            nextBlink = Time.time + blinkTime;

            if (side == 1)
            {
                angle += 2f;
                // Exact equality holds because angle starts at 0 and only moves in steps of 2.
                if (angle == 20f)
                {
                    side = -1;
                }
            }
            else
            {
                angle -= 2f;
                if (angle == -20f)
                {
                    side = 1;
                }
            }
            transform.rotation = Quaternion.Euler(0f, 0f, angle);
        }
    }
}
