/*
 * Exercises the map scene's level screen through the MapScene and Engine test helpers: each test
 * opens a level, clicks objects by hierarchy path and advances engine time, then checks
 * visibility, texts, sprites, PlayerPrefs values and the active scene build index. The constructor
 * runs before every test, resetting the engine, clearing saved preferences and rebuilding the
 * scene, and sends console output into a buffer so tests can read what the code logs.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MapTests
{
    /// <summary>
    /// Collects everything written to the console; the sound test reads the mixer log lines from
    /// it.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    public MapTests()
    {
        Console.SetOut(output);
        Engine.Reset();
        // Clearing preferences before Build keeps values saved by one test from reaching the next.
        PlayerPrefs.DeleteAll();
        MapScene.Build();
    }

    static bool Shown(string path)
    {
        // activeInHierarchy is false when the object or any parent is inactive, so this checks
        // that the object is actually visible.
        return MapScene.Find(path).activeInHierarchy;
    }

    [Fact]
    public void LevelFiveShowsItsStarsAndTheUpgradeTutorialWhichHoldsPlay()
    {
        PlayerPrefs.SetInt("TutorialMap1", 1);
        MapScene.Level(5, 2);
        Engine.Advance(0.7f);
        Assert.Equal("LEVEL 5", MapScene.Find("LevelScreen/TxtLevel").GetComponent<Text>().text);
        Assert.True(Shown("LevelScreen/ButtonUpgrade"));
        // Even after 0.7 s the tutorial step stays hidden; it appears only once Play is pressed.
        Assert.False(Shown("TutorialMap/Step4"));

        MapScene.Click("LevelScreen/Play");
        Engine.Advance(0.3f);
        Assert.True(Shown("TutorialMap/Step4"));
        // Two stars on level 5 give the star sprite in slots 0 and 1, and the third slot shows the
        // tran sprite.
        Assert.Equal(new[] { "star-level", "star-level", "tran" },
            Enumerable.Range(0, 3).Select(i => MapScene.Find("LevelScreen/Star" + i).GetComponent<Image>().sprite.name));
        // While the tutorial holds play, no loading view is created and the map (index 0) is still
        // active three seconds later.
        Assert.Null(MapScene.Find("LevelScreen/Loading(Clone)"));
        Engine.Advance(3f);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Theory]
    [InlineData(30, 2)]
    [InlineData(31, 3)]
    public void LevelsAfterThirtyReadTheUpgradedPansAndDishes(int level, int number)
    {
        // Base values are 2 and the Up keys hold 3; level 30 reads 2 while level 31 reads 3, so
        // only levels past 30 use the Up values.
        PlayerPrefs.SetInt("Pan1", 2);
        PlayerPrefs.SetInt("Disk2", 2);
        PlayerPrefs.SetInt("Pan1Up", 3);
        PlayerPrefs.SetInt("Disk2Up", 3);
        MapScene.Level(level, 0);

        Assert.Equal(number, GameSetting.Round_Pan_Num);
        Assert.Equal(number, GameSetting.Dish_Hotdog_Num);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void HighScoresShowOnlyAfterAFacebookLogin(bool loggedIn)
    {
        if (loggedIn)
        {
            PlayerPrefs.SetInt("isLoginFB", 1);
        }
        MapScene.Level(2, 0);

        Assert.Equal(loggedIn, Shown("LevelScreen/HighScores"));
    }

    [Theory]
    [InlineData(30, 3)]
    [InlineData(31, 6)]
    public void PlayShowsTheLoadingViewThenLoadsTheLevelsScene(int level, int scene)
    {
        MapScene.Level(level, 0);
        MapScene.Click("LevelScreen/Play");
        Assert.True(Shown("LevelScreen/Loading(Clone)/Animlogo"));
        // Pressing Play saves TutorialMap1 as 1.
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialMap1"));

        // The load waits about three seconds: at 2.9 s the map is still active, at 3.1 s the level
        // scene is, index 3 for level 30 and index 6 for level 31.
        Engine.Advance(2.9f);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Engine.Advance(0.2f);
        Assert.Equal(scene, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void CloseSlidesTheLevelScreenOut()
    {
        MapScene.Level(2, 0);
        Engine.Advance(1f);
        MapScene.Click("LevelScreen/Close");
        Engine.Advance(0.5f);

        var screen = MapScene.Find("LevelScreen");
        Assert.False(screen.activeSelf);
        // After the slide-out the screen is deactivated, sits at x -1024 and has unit scale.
        Assert.Equal(new Vector3(-1024, 0, 0), screen.transform.localPosition);
        Assert.Equal(Vector3.one, screen.transform.localScale);
    }

    [Fact]
    public void SoundSwitchSetsTheMixerAndOutlivesTheScene()
    {
        MapScene.Click("Immortal/Mute");
        MapScene.Click("Immortal/Unmute");
        // Mute logs -80 and unmute logs 0 for the isSound mixer value.
        Assert.EndsWith("Mixer isSound = -80\nMixer isSound = 0\n", output.ToString());

        MapScene.Level(2, 0);
        // afterLoading skips the loading delay: 0.1 s later scene 2 is active, Immortal persists
        // and the level screen is gone.
        MapScene.Click("LevelScreen/afterLoading");
        Engine.Advance(0.1f);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(MapScene.Find("Immortal"));
        Assert.Null(MapScene.Find("LevelScreen"));
    }

    [Fact]
    public void OrderTicketClearsItsCustomerCheckEachTimeItShows()
    {
        var order = MapScene.Find("Order");
        order.SetActive(true);
        ListOrder.instance.checkCus = true;
        order.SetActive(false);
        // Setting checkCus while shown and then hiding and showing the order again shows that each
        // activation resets the flag to false.
        order.SetActive(true);

        Assert.False(ListOrder.instance.checkCus);
    }
}
