/*
 * Drives the menu and the game through whole frames of 1/16 s, with keys set directly in Input and
 * buttons clicked by name. Each test then checks positions, labels, sounds, animation triggers or
 * time scale. Every test starts from a reset host with the main menu loaded.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Plays the scenes that example/ builds through the stand-in's frames, as the start does.
public class GameTests
{
    public GameTests()
    {
        // Clearing the host and the static instance keeps one test's objects out of the next.
        Host.Reset();
        AudioManager.instance = null;
        Scenes.Register();
        SceneManager.LoadSceneAsync("MainMenu");
        Run(1);
    }

    // 1/16 s is exact in binary: a 0.25 s step takes four frames. The keys are held and pressed.
    static void Run(int frames, params KeyCode[] keys)
    {
        Input.held.UnionWith(keys);
        Input.down.UnionWith(keys);
        for (int i = 0; i < frames; i++)
        {
            Host.Frame(1 / 16f);
        }
        Input.held.Clear();
        Input.down.Clear();
    }

    static void Click(params string[] buttons)
    {
        // Each click sees the panels the previous click left, so a sequence of names can walk
        // through menus.
        foreach (var button in buttons)
        {
            Scenes.Click(button);
        }
        Run(1);
    }

    // The scene loads at the end of a frame and the snake starts in the next.
    static void Play()
    {
        Click("Play");
        Run(1);
    }

    // Puts a body segment in front of the head: the next step kills.
    static void Die()
    {
        Put(Snake.snakeBody, Head + new Vector2(1, 0));
        Run(5);
    }

    static void Put(GameObject prefab, Vector2 at) => Object.Instantiate(prefab, at, Quaternion.identity);

    static Snake Snake => GameObject.Find("Snake").GetComponent<Snake>();
    static Vector2 Head => Snake.transform.position;
    static string Shown => string.Join(", ", Scenes.Shown().Select(b => b.label?.text ?? b.name));
    static AudioSource Audio => AudioManager.instance.audioSource;
    static string Sound => Audio.played.Last().clip.name;
    static string Animation => Snake.GetComponent<Animator>().triggers.Last();

    [Theory]
    [InlineData("Collisions", "coll", "Collisions: On, Sound: On, Back", 1f)]
    [InlineData("Sound", "soundOff", "Collisions: Off, Sound: Off, Back", 0f)]
    public void OptionsFlipASettingAndBackReturns(string option, string key, string shown, float volume)
    {
        Click("Options", option);
        // The first click stores 1 under the option's key and flips its label, and only the Sound
        // option mutes the audio source.
        Assert.Equal((1, shown, volume), (PlayerPrefs.GetInt(key), Shown, Audio.volume));
        Click(option);
        // A second click restores 0, the starting labels and full volume.
        Assert.Equal((0, "Collisions: Off, Sound: On, Back", 1f), (PlayerPrefs.GetInt(key), Shown, Audio.volume));
        Click("Back");
        Assert.Equal("Play, Options, Quit", Shown);
    }

    [Fact]
    public void PlayStartsTheSnakeWithTwoSegmentsBehind()
    {
        Play();
        // The two segments trail to the left, one cell apart, so the snake starts heading right.
        Assert.Equal(new Vector2[] { new(.5f, .5f), new(-.5f, .5f), new(-1.5f, .5f) },
            Snake.bodyParts.Select(p => p.transform.position).Prepend(Head));
    }

    [Fact]
    public void QuitEndsTheLoop()
    {
        Click("Quit");
        Assert.True(Application.quitting);
    }

    [Fact]
    public void OneAudioManagerOutlivesTheScenes()
    {
        var first = AudioManager.instance.gameObject;
        Play();
        Run(1, KeyCode.Escape);
        Click("Menu");
        Run(1);
        // The menu builder makes a new AudioManager object on each load, yet only the first is
        // still live after the round trip.
        Assert.Equal(first, Host.Live().Single(o => o.name == "AudioManager"));
    }

    [Fact]
    public void SnakeStepsEveryQuarterSecondOrTenthWithShift()
    {
        Play();
        // Three frames are 0.1875 s, short of a step, and the fourth reaches 0.25 s and moves the
        // head one cell.
        Run(3);
        Assert.Equal(.5f, Head.x);
        Run(1);
        Assert.Equal(1.5f, Head.x);
        Run(4, KeyCode.LeftShift);
        Run(2, KeyCode.RightShift);
        // Six frames are 0.375 s, room for at most one quarter-second step, yet the head moves two
        // cells.
        Assert.Equal(3.5f, Head.x);
    }

    [Fact]
    public void SnakeTurnsButDoesNotReverse()
    {
        Play();
        // Left would reverse the rightward heading, so it is ignored and the head steps right to
        // 1.5.
        Run(4, KeyCode.LeftArrow);
        Run(4, KeyCode.UpArrow);
        Assert.Equal(new(1.5f, 1.5f), Head);
        Run(4, KeyCode.LeftArrow);
        Assert.Equal(new(.5f, 1.5f), Head);
    }

    [Theory]
    [InlineData("Sound", -15.5f, "")]
    [InlineData("Collisions", 15.5f, "Restart, Menu")]
    public void RightEdgeWrapsOrEndsTheGame(string option, float x, string shown)
    {
        Click("Options", option, "Back");
        Play();
        // Sixteen steps fall in 66 frames and from x = 0.5 would reach 16.5, one past the last
        // column at 15.5. Without collisions the head comes back in at -15.5, and with them it
        // stops at 15.5 and the end panel shows.
        Run(16 * 4 + 2);
        Assert.Equal((x, shown), (Head.x, Shown));
    }

    [Fact]
    public void FoodAppearsAfterOneSecondAndLeavesTheBody()
    {
        Play();
        // Sixteen frames make one second, so the fifteenth still leaves no food.
        Run(15);
        Assert.False(GameObject.Find("Food(Clone)"));
        Run(1);
        var food = GameObject.Find("Food(Clone)");
        Assert.InRange(food.transform.position.x, -14.5f, 14.5f);
        Assert.InRange(food.transform.position.y, -10.5f, 10.5f);

        Object.Destroy(food);
        Put(Snake.gameManager.food, Snake.bodyParts[1].transform.position);
        Run(1);
        Assert.NotEqual(Snake.bodyParts[1].transform.position, GameObject.Find("Food(Clone)").transform.position);
    }

    [Fact]
    public void FoodInFrontIsEaten()
    {
        Play();
        Put(Snake.gameManager.food, new(1.5f, .5f));
        // The fourth of these frames steps the head onto the food.
        Run(5);
        Assert.Equal(("1", "eat", "eat"), (Snake.gameManager.scoreText.text, Animation, Sound));
        Run(4);
        Assert.Equal(3, Snake.bodyParts.Count);
    }

    [Fact]
    public void TouchingTheBodyEndsTheGame()
    {
        Play();
        Die();
        Assert.Equal(("Restart, Menu", "die", "death", 0f), (Shown, Animation, Sound, Time.timeScale));
    }

    [Fact]
    public void EscapePausesAndResumesUntilDeath()
    {
        Play();
        // This pauses before the first step, so eight frames later the head has not moved.
        Run(1, KeyCode.Escape);
        Run(8);
        Assert.Equal(("Restart, Menu", 0f, .5f), (Shown, Time.timeScale, Head.x));
        Run(1, KeyCode.Escape);
        Assert.Equal(("", 1f), (Shown, Time.timeScale));
        Die();
        // After death Esc opens no pause panel and time stays stopped.
        Run(1, KeyCode.Escape);
        Assert.Equal((false, 0f), (Snake.gameManager.pauseUI.activeSelf, Time.timeScale));
    }

    [Fact]
    public void RestartBeginsAfreshAndMenuLeaves()
    {
        Play();
        Die();
        Click("Restart");
        Run(1);
        Assert.Equal(("0", 1f, .5f), (Snake.gameManager.scoreText.text, Time.timeScale, Head.x));
        Die();
        Click("Menu");
        Assert.Equal("Play, Options, Quit", Shown);
    }
}
