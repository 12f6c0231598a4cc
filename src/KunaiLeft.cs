using UnityEngine;
using UnityEngine.UI;

public class KunaiLeft : MonoBehaviour
{
    public GameObject ch;
    public Text tx;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Shows the player's remaining knives as X and the count, e.g. X5.
        tx.text = "X" + ch.GetComponent<PlayerControl>().kunai.ToString();
    }
}
