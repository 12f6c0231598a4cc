/*
 * Subtracts each Damage amount from health and sets the scrollbar size to health/100, so 70 health
 * gives 0.7.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour
{
    public int health = 100;
    public Scrollbar scrollBar;


    public void Damage(int damage)
    {
        Debug.Log("DAMAGE " + damage);
        health -= damage;
        scrollBar.size = health / 100f;
        
    }
}
