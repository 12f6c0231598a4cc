using UnityEngine;

public class HealthPotionAnimation : MonoBehaviour
{
    public float blinkTime = 0.3f;
    private float nextBlink;

    private float startPos;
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
                startPos += 2f;
                // Exact equality holds because startPos starts at 0 and only moves in steps of 2.
                if (startPos == 20f)
                {
                    side = -1;
                }
            }
            else
            {
                startPos -= 2f;
                if (startPos == -20f)
                {
                    side = 1;
                }
            }
            transform.rotation = Quaternion.Euler(0f, 0f, startPos);
        }
    }
}
