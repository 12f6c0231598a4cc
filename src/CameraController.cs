using UnityEngine;

public class CameraController : MonoBehaviour
{
    public GameObject character;


    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Tracks the character 2.5 units higher; z stays fixed at -11 whatever the character's z.
        this.transform.position = new Vector3(character.transform.position.x, character.transform.position.y + 2.5f, -11f);
    }
}
