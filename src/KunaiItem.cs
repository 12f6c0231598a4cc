using UnityEngine;

/// <summary>
/// PlayerControl picks up knives by the KunaiItem tag, not by this component.
/// </summary>
public class KunaiItem : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
