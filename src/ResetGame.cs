/*
 * Reloads the currently loaded level when a Player-tagged collider enters this trigger.
 */
using UnityEngine;

public class ResetGame : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            Application.LoadLevel(Application.loadedLevel);
        }
    }
}
