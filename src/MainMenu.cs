/*
 * Runs the main menu: panel switching, starting the game, quitting, and two PlayerPrefs toggles,
 * coll and soundOff. Snake also reads coll. The toggle methods only flip the stored value. Update
 * rereads both settings every frame to refresh the labels and set the volume on the AudioManager.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    public TextMeshProUGUI collisionText;
    public TextMeshProUGUI soundText;

    public GameObject mainMenu;
    public GameObject optionsMenu;

    private AudioManager audioManager;

    private void Update()
    {
        audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();

        // Missing keys read as 0, so the defaults are collisions off and sound on.
        collisionText.text = "Collisions: " + (PlayerPrefs.GetInt("coll") == 0 ? "Off" : "On");
        soundText.text = "Sound: " + (PlayerPrefs.GetInt("soundOff") == 0 ? "On" : "Off");

        // Sound off mutes the persistent AudioSource, so the setting carries into the game scene.
        audioManager.audioSource.volume = PlayerPrefs.GetInt("soundOff") != 0 ? 0 : 1;
    }

    public void Play()
    {
        SceneManager.LoadSceneAsync("1");
    }

    public void Options()
    {
        mainMenu.SetActive(false);
        optionsMenu.SetActive(true);
    }
    public void OptionsBack()
    {
        mainMenu.SetActive(true);
        optionsMenu.SetActive(false);
    }

    public void Quit()
    {
        Application.Quit();
    }


    public void Collisions()
    {
        // Any nonzero value becomes 0 and 0 becomes 1, and the label updates on the next frame.
        PlayerPrefs.SetInt("coll", PlayerPrefs.GetInt("coll") != 0 ? 0 : 1);


    }

    public void Sound()
    {
        PlayerPrefs.SetInt("soundOff", PlayerPrefs.GetInt("soundOff") != 0 ? 0 : 1);
    }
}
