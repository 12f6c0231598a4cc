/*
 * A thrown projectile that destroys itself once its age reaches lifeTime. On hitting an
 * Enemy-tagged object it removes itself and sends TakeDamage with its damage, which each earlier
 * Fire-tagged collision doubles, so one Fire hit turns 6 into 12.
 */
using UnityEngine;

public class Kunai : MonoBehaviour
{
    public float lifeTime = 10f;
    private float lifeNow;
    float lifeStart;
    

    public int kunaiDamage = 6;
    // Start is called before the first frame update
    void Start()
    {
        lifeNow = 0;
        lifeStart = Time.time;

    }

    void FixedUpdate()
    {
        if (lifeNow >= lifeTime)
        {
            Destroy(this.gameObject);
            return;
        }
        lifeNow = Time.time - lifeStart;
    }

    void OnCollisionEnter2D(Collision2D other){
        Debug.Log("Voy a algo");
        if (other.gameObject.CompareTag("Enemy"))
        {
            // Destroy takes effect at the end of the frame, so the SendMessage below still runs.
            Destroy(this.gameObject);
            other.transform.gameObject.SendMessage("TakeDamage", kunaiDamage);
            return;
        }

        if (other.gameObject.CompareTag("Fire"))
        {
            kunaiDamage *= 2;
        }
    }
}
