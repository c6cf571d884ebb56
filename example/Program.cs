// The start: the host's part, with the terminal as screen, keyboard and speaker.
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    // A terminal cannot report a held Shift, so Tab toggles it.
    static bool shift;

    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadSceneAsync("MainMenu");
        Console.CursorVisible = false;
        var clock = Stopwatch.StartNew();
        while (!Application.quitting)
        {
            ReadKeys();
            Host.Frame((float)clock.Elapsed.TotalSeconds);
            clock.Restart();
            Draw();
            Thread.Sleep(33);
        }
        Console.Clear();
        Console.CursorVisible = true;
    }

    static void ReadKeys()
    {
        Input.held.Clear();
        Input.down.Clear();
        while (Console.KeyAvailable)
        {
            var key = Console.ReadKey(true);
            shift ^= key.Key == ConsoleKey.Tab;
            // Arrows are held for this frame and Esc pressed in it; a button's letter clicks it.
            if (Enum.TryParse(key.Key.ToString(), out KeyCode code))
            {
                (code == KeyCode.Escape ? Input.down : Input.held).Add(code);
            }
            Scenes.Shown().FirstOrDefault(b => Letter(b) == key.KeyChar)?.click();
        }
        if (shift)
        {
            Input.held.Add(KeyCode.LeftShift);
        }
    }

    static void Draw()
    {
        string screen = "SNAKE\n";
        var gameManager = GameObject.Find("GameManager")?.GetComponent<GameManager>();
        if (gameManager)
        {
            var played = AudioManager.instance.audioSource.played;
            screen = $"Score: {gameManager.scoreText.text}   Boost: {(shift ? "on" : "off")}\n";
            // Cell centres run from -xBounds-0.5 to xBounds+0.5, the top row first.
            for (float y = gameManager.yBounds + .5f; y >= -gameManager.yBounds - .5f; y--)
            {
                screen += string.Join(' ', Enumerable.Range(-gameManager.xBounds, 2 * gameManager.xBounds + 2).Select(x => Mark(new(x - .5f, y)))) + "\n";
            }
            screen += $"Sound: {(played.Count > 0 ? $"{played[^1].clip.name} at volume {played[^1].volume}" : "none")}   Animation: "
                + (GameObject.Find("Snake").GetComponent<Animator>().triggers.LastOrDefault() ?? "none") + "\n";
        }
        screen += string.Concat(Scenes.Shown().Select(b => $"[{Letter(b)}] {b.label?.text ?? b.name}\n"));
        Console.Write("\x1b[H" + screen.Replace("\n", "\x1b[K\n") + "\x1b[J");
    }

    static char Letter(Button button) => char.ToLower(button.name[0]);

    // The head shows over the body.
    static char Mark(Vector2 cell) => Host.Live().Where(o => o.transform.position == cell).Min(o => o.name) switch
    {
        "Food(Clone)" => '*',
        "Snake" => '@',
        "SnakeBody(Clone)" => 'o',
        _ => '.',
    };
}
