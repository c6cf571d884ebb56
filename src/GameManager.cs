/*
 * Places food at random grid cells, keeps a piece on the board and loads scenes for the restart
 * and menu buttons. Update looks for Food(Clone), the name Instantiate gives copies, and schedules
 * SpawnFood one second later when none is found.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class GameManager : MonoBehaviour
{
    public GameObject food;
    public int xBounds = 15;
    public int yBounds = 11;
    public TextMeshProUGUI scoreText;

    public GameObject gameOverUI;
    public GameObject pauseUI;

    private void Update()
    {
        if (!GameObject.Find("Food(Clone)"))
        {
            Invoke(nameof(SpawnFood), 1);
        }
    }

    public void SpawnFood()
    {
        // Each frame without food queues another delayed call, so the first call to run cancels
        // the rest and one piece appears.
        CancelInvoke(nameof(SpawnFood));

        // Integer Range excludes its maximum: with xBounds 15, x runs from -15 to 14, so food
        // centres lie from -14.5 to 14.5.
        int x = Random.Range(-xBounds, xBounds);
        int y = Random.Range(-yBounds, yBounds);

        Vector2 spawnPoint = new(x+.5f, y+.5f);

        Instantiate(food, spawnPoint, Quaternion.identity);
    }

    public void Restart()
    {
        SceneManager.LoadSceneAsync("1");
    }

    public void Menu()
    {
        SceneManager.LoadSceneAsync("MainMenu");
    }
}
