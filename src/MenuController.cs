using UnityEngine;

public class MenuController : MonoBehaviour
{
    public Transform pointer;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Depth is the camera's distance to z = 0, so the pointer sits on that plane.
        this.pointer.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -Camera.main.transform.position.z));
    }
}
