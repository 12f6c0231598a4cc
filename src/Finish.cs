/*
 * On a Player-tagged collider entering this trigger, deactivates that player and activates the
 * finish object.
 */
using UnityEngine;

public class Finish : MonoBehaviour
{
    public GameObject finish;
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            other.gameObject.SetActive(false);
            finish.SetActive(true);
        }

    }
}
