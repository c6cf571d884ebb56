// Builds in code what the scenes "MainMenu" and "1" hold, as the editor would have wired them.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// A clickable entry that Shown lists by its label's text when it has one, and by its name
/// otherwise.
/// </summary>
public record Button(string name, Action click, TextMeshProUGUI label = null)
{
    /// <summary>
    /// Set only on the copies Panel makes. A button whose panel is null or inactive is left out of
    /// Shown.
    /// </summary>
    public GameObject panel;
}

public static class Scenes
{
    /// <summary>
    /// This list is static, so it outlives scene loads, and each builder clears it before adding
    /// its own buttons.
    /// </summary>
    static readonly List<Button> buttons = new();

    public static void Register()
    {
        SceneManager.builders["MainMenu"] = MainMenu;
        SceneManager.builders["1"] = Game;
    }

    // The buttons of the active panels.
    public static IEnumerable<Button> Shown() => buttons.Where(b => b.panel && b.panel.activeSelf);

    /// <summary>
    /// Throws when no shown button has that name, since First finds nothing.
    /// </summary>
    public static void Click(string name) => Shown().First(b => b.name == name).click();

    static TextMeshProUGUI Label(string name) => new GameObject(name).AddComponent<TextMeshProUGUI>();

    static GameObject Panel(string name, bool active, params Button[] panelButtons)
    {
        var panel = new GameObject(name);
        panel.SetActive(active);
        // The with expression copies each button, so one array can go on two panels and each copy
        // follows its own panel's state.
        buttons.AddRange(panelButtons.Select(b => b with { panel = panel }));
        return panel;
    }

    static void MainMenu()
    {
        buttons.Clear();
        var audio = new GameObject("AudioManager");
        audio.AddComponent<AudioSource>();
        // Blank placeholder clips: death at index 0, eat at index 1.
        audio.AddComponent<AudioManager>().sounds = new[] { new AudioClip { name = "death" }, new AudioClip { name = "eat" } };

        var menu = new GameObject("Menu").AddComponent<MainMenu>();
        menu.collisionText = Label("collisionText");
        menu.soundText = Label("soundText");
        // Only the main panel starts active, so Shown begins with Play, Options and Quit.
        menu.mainMenu = Panel("mainMenu", true, new("Play", menu.Play), new("Options", menu.Options), new("Quit", menu.Quit));
        menu.optionsMenu = Panel("optionsMenu", false, new("Collisions", menu.Collisions, menu.collisionText),
            new("Sound", menu.Sound, menu.soundText), new("Back", menu.OptionsBack));
    }

    static void Game()
    {
        buttons.Clear();
        var gameManager = new GameObject("GameManager").AddComponent<GameManager>();
        gameManager.food = new GameObject("Food", true) { tag = "Food" };
        gameManager.food.AddComponent<Collider2D>();
        gameManager.food.AddComponent<Food>();
        gameManager.scoreText = Label("scoreText");
        // The same two buttons serve pause and game over, and Panel's copies keep them apart.
        // Neither panel starts active, so play begins with no buttons shown.
        Button[] endButtons = { new("Restart", gameManager.Restart), new("Menu", gameManager.Menu) };
        gameManager.pauseUI = Panel("pauseUI", false, endButtons);
        gameManager.gameOverUI = Panel("gameOverUI", false, endButtons);

        var head = new GameObject("Snake");
        // Cell centres sit on half units, so the head starts in the cell just up and right of the
        // origin.
        head.transform.position = new(.5f, .5f);
        head.AddComponent<Animator>();
        head.AddComponent<Collider2D>();
        var snake = head.AddComponent<Snake>();
        snake.gameManager = gameManager;
        snake.snakeBody = new GameObject("SnakeBody", true);
        snake.snakeBody.AddComponent<Collider2D>();
        // The list starts empty, though the tests find two segments behind the head once play
        // begins.
        snake.bodyParts = new();
    }
}
