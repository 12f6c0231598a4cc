/*
 * Hides the menu panel at start, flips its visibility on each SetStatusPanelMenu call, and loads a
 * scene by name on request.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DropDownMenu : MonoBehaviour
{
    public GameObject panelMenu;

    private void Start()
    {
        panelMenu.SetActive(false);
    }

    private void Update()
    {

    }

    public void SetStatusPanelMenu()
    {
        panelMenu.SetActive(!panelMenu.active);
    }

    public void SceneLoad(string scene)
    {
        SceneManager.LoadScene(scene);
    }
}
