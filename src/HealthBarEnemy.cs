/*
 * Each frame copies health from the EnemyControl on this object or a parent and uses it as the
 * bar's width, so 50 health gives width 50.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBarEnemy : MonoBehaviour
{

    public int health;
    public RectTransform healthBar;

    // Update is called once per frame
    void Update()
    {
        health = this.gameObject.GetComponentInParent<EnemyControl>().health;
        healthBar.sizeDelta = new Vector2(health, healthBar.sizeDelta.y);
    }
}
