/*
 * Handlers for menu UI: load a scene by name, quit, toggle between the menu and option canvases,
 * and copy the music slider's value into the menu music volume.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneControler : MonoBehaviour
{
    public AudioClip effectAudio;
    public AudioSource musicMenu; 
    public GameObject canvasMenu, canvasOption;
    public Slider sliderMusic;
    // Start is called before the first frame update
    void Start()
    {
        
    }



    public void SceneLoad(string scene)
    {
        SceneManager.LoadScene(scene);
    }

    public void SceneQuit()
    {
        Application.Quit();
    }

    public void SwitchCanvas()
    {
        // Each canvas flips on its own, so if exactly one starts active, exactly one stays shown.
        canvasMenu.SetActive(!canvasMenu.active);
        canvasOption.SetActive(!canvasOption.active);
    }

    public void SliderVolume()
    {
        musicMenu.volume = sliderMusic.value;
    }
}
