/*
 * Drives the example's start as a player would: each string given to Play is one line of input and
 * so one frame, and each test first calls Game.Boot, directly or through Battle, to rebuild the
 * static game state. Results are read back from scene objects looked up by name, so a hidden panel
 * shows up as null from GameObject.Find. Tests run one at a time because the scene, input, saved
 * picks and quit flag all live in static members.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the start's scenes frame by frame, with keys and clicks as a player gives them.
public class GameTests
{
    /// <summary>
    /// Player 1 holds right for three frames and lets go on the fourth; the knockout test then
    /// finds P1 at x 0.25 and P2 at 1.25, one apart, which is within the 2 × 0.5 reach the frame
    /// loop checks.
    /// </summary>
    static readonly string[] walkIn = { "HorizontalP1=1", "", "", "HorizontalP1=0" };

    static void Play(params string[] lines)
    {
        foreach (var line in lines)
            Game.Step(line);
    }

    static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    static int Scene => SceneManager.GetActiveScene().buildIndex;

    // From the menu through the selection (Brutus against Kai unless picked otherwise) to the battle's first frame.
    static Fighter[] Battle(string picks = "Selection.Select_Fighter_Player1=2")
    {
        Game.Boot();
        // After both ready clicks the load progress goes 0.45, then 0.9, and the battle loads in
        // the frame after that; the last empty frame runs the battle's Start calls.
        Play("Menu.LoadByIndex=1", picks + " Selection.P1_isReady Selection.P2_isReady", "", "", "");
        // Only the clones are active, so these are the two fighters; the tests take the first as
        // player 1.
        return SceneManager.GetActiveScene().GetRootGameObjects().Where(o => o.activeSelf)
            .Select(o => o.GetComponent<Fighter>()).Where(f => f != null).ToArray();
    }

    [Fact]
    public void MenuPlayLoadsSelectionAndQuitEnds()
    {
        Game.Boot();
        // LoadScene acts within the frame, so the new scene is there as soon as Step returns; the
        // Quit button is only on the menu, so the test boots again.
        Play("Menu.LoadByIndex=1");
        Assert.Equal(1, Scene);
        Game.Boot();
        Play("Menu.Quit");
        Assert.True(Application.quit);
    }

    [Fact]
    public void BothReadySaveThePicksAndStageAndLoadTheBattle()
    {
        Game.Boot();
        // Pick 1 is Mira and pick 2 Brutus, and cycleRight moves the stage from Dojo (0) to Harbor
        // (1), which gives the saved 1, 2, 1.
        Play("Menu.LoadByIndex=1", "Selection.Select_Fighter_Player1=1 Selection.Select_Fighter_Player2=2 Stages.cycleRight",
            "Selection.P1_isReady Selection.P2_isReady", "", "");
        Assert.Equal(new[] { 1, 2, 1 }, new[] { "P1Character", "P2Character", "SceneSelection" }.Select(PlayerPrefs.GetInt));
        Assert.Equal(2, Scene);
    }

    [Fact]
    public void SecondReadyPressAndNewPickUnready()
    {
        Game.Boot();
        // P1's second ready press takes it back, so P2's ready starts nothing; P2's new pick then
        // unreadies P2, and the load waits for P2's next ready.
        Play("Menu.LoadByIndex=1", "Selection.P1_isReady Selection.P1_isReady Selection.P2_isReady",
            "Selection.Select_Fighter_Player2=1 Selection.P1_isReady");
        Assert.Null(GameObject.Find("Loading"));
        Play("Selection.P2_isReady");
        Assert.NotNull(GameObject.Find("Loading"));
    }

    [Fact]
    public void StageCarouselWrapsAtBothEnds()
    {
        Game.Boot();
        Play("Menu.LoadByIndex=1", "Stages.cycleLeft");
        Assert.Equal("Temple", Find<Image>("Stages").sprite.name);
        Play("Stages.cycleRight");
        Assert.Equal("Dojo", Find<Image>("Stages").sprite.name);
    }

    [Fact]
    public void LoadingScreenFollowsTheProgress()
    {
        Game.Boot();
        Play("Menu.LoadByIndex=1", "Selection.P1_isReady Selection.P2_isReady", "");
        // The frame after both are ready shows progress 0.45 as 50%; one more frame loads the
        // battle.
        Assert.Equal("50%", Find<Text>("Loading").text);
        Assert.Equal(0.5f, Find<Slider>("Loading").value);
        Play("");
        Assert.Equal(2, Scene);
    }

    [Fact]
    public void BattleStartsWithTheChosenStageAndFightersFacingEachOther()
    {
        // cycleLeft wraps from Dojo to Temple, which the battle shows as a clone.
        var fighters = Battle("Selection.Select_Fighter_Player1=2 Stages.cycleLeft");
        Assert.NotNull(GameObject.Find("Temple(Clone)"));
        Assert.Equal(new[] { "Brutus", "Kai" }, new[] { "P1Name", "P2Name" }.Select(n => Find<Text>(n).text));
        Assert.Equal(new[] { 1f, 1f, 0f, 0f }, new[] { Find<Image>("P1Health").fillAmount, Find<Image>("P2Health").fillAmount,
            Find<Slider>("P1Ultra").value, Find<Slider>("P2Ultra").value });
        Assert.Null(GameObject.Find("WinBanner"));
        Assert.Null(GameObject.Find("PauseMenu"));
        Assert.True(fighters[0].transform.localScale.z > 0 && fighters[1].transform.localScale.z < 0);
    }

    [Fact]
    public void EachPlayersKeysDriveTheirFighter()
    {
        var fighters = Battle();
        // P1 steers with HorizontalP1 and P2 with Horizontal; one frame at -1 and +1 carries each
        // beyond x ±1.25 and turns it.
        Play("HorizontalP1=-1 Horizontal=1", "HorizontalP1=0 Horizontal=0");
        Assert.True(fighters[0].transform.position.x < -1.25f && fighters[0].transform.localScale.z < 0);
        Assert.True(fighters[1].transform.position.x > 1.25f && fighters[1].transform.localScale.z > 0);
        Input.pressed.Add(KeyCode.F); // a frame drawn between two physics steps runs Update alone
        // Called directly, so no physics step or other part of RunFrame runs, and the pressed keys
        // must be cleared by hand.
        fighters[0].gameObject.SendMessage("Update");
        Assert.Equal("AttackA", fighters[0].GetComponent<Animator>().stateName);
        Input.pressed.Clear();
        Play("", "", "");
        // P1's keys come first and P2's second; H and Semicolon leave both Idle while their meters
        // are empty. The two empty frames after each press, with the press frame's own Tick, count
        // a state's three Ticks down to Idle before the next press.
        foreach (var (keys, state) in new[] { ("W UpArrow", "Jump"), ("F K", "AttackA"), ("G L", "AttackB"), ("C Comma", "Block"), ("H Semicolon", "Idle") })
        {
            Play(keys);
            Assert.All(fighters, f => Assert.Equal(state, f.GetComponent<Animator>().stateName));
            Play("", "");
        }
        // The jump from the loop's first pass has not landed yet.
        Assert.All(fighters, f => Assert.True(f.transform.position.y > 0));
    }

    [Fact]
    public void AttackInReachHurtsAndChargesWithItsSounds()
    {
        var fighters = Battle();
        Play(walkIn);
        Play("F", "");
        // Brutus deals 25 to Kai and gains 34 meter; each AudioSource holds the clip of its
        // fighter's last state.
        Assert.Equal(75, fighters[1].health);
        Assert.Equal(34, fighters[0].counter);
        Assert.Equal(new[] { "AttackA", "Hit" }, fighters.Select(f => f.GetComponent<AudioSource>().clip.name));
    }

    [Fact]
    public void HealthAndUltraBarsFollowTheFighters()
    {
        Battle();
        // P2 walks left for three frames into reach and K is P2's attack: Kai's 10 damage leaves
        // P1 at 90, a fill of 0.9, and Kai's charge of 20 puts P2's meter at 0.2.
        Play("Horizontal=-1", "", "", "Horizontal=0 K", "");
        Assert.Equal(0.9f, Find<Image>("P1Health").fillAmount);
        Assert.Equal(0.2, Find<Slider>("P2Ultra").value, 3);
    }

    [Fact]
    public void KnockoutShowsTheWinnerAndStopsInput()
    {
        var fighters = Battle();
        Play(walkIn);
        // Four Brutus hits of 25 take Kai from 100 to 0; the two empty frames after each let the
        // attacker return to Idle first.
        Play("F", "", "", "G", "", "", "F", "", "", "G", "");
        Assert.Equal("Player 1 wins", Find<Image>("WinBanner").sprite.name);
        var ends = new[] { FighterStates.VICTORY, FighterStates.DEFEAT };
        Assert.Equal(ends, fighters.Select(f => f.currentState));
        Play("F HorizontalP1=1 Horizontal=-1");
        Assert.Equal(ends, fighters.Select(f => f.currentState));
        Assert.Equal(new[] { 0.25f, 1.25f }, fighters.Select(f => f.transform.position.x));
    }

    [Fact]
    public void PauseStopsInputUntilResume()
    {
        var fighters = Battle();
        Play("Escape");
        Assert.NotNull(GameObject.Find("PauseMenu"));
        Play("W");
        Assert.Equal(FighterStates.IDLE, fighters[0].currentState);
        Play("Battle.resume_game");
        Assert.Null(GameObject.Find("PauseMenu"));
        Play("W");
        Assert.Equal(FighterStates.JUMP, fighters[0].currentState);
    }

    [Fact]
    public void HudControllerNamesPlayersAndFollowsTheirHealth()
    {
        Game.Boot();
        var hud = new GameObject("Hud").AddComponent<HudController>();
        hud.player1 = Game.MakeFighter("A", 0, 0);
        hud.player2 = Game.MakeFighter("B", 0, 0);
        hud.player1.gameObject.SetActive(true);
        hud.player2.gameObject.SetActive(true);
        T Widget<T>() where T : Component, new() => new GameObject(typeof(T).Name).AddComponent<T>();
        (hud.player1Tag, hud.player2Tag, hud.player1Health, hud.player2Health) = (Widget<Text>(), Widget<Text>(), Widget<Image>(), Widget<Image>());
        Play("");
        Assert.Equal("Player1 Player2", hud.player1Tag.text + " " + hud.player2Tag.text);
        // Losing 30 of 100 health gives a fill of 0.7.
        hud.player2.hurt(30);
        Play("");
        Assert.Equal(new[] { 1f, 0.7f }, new[] { hud.player1Health.fillAmount, hud.player2Health.fillAmount });
    }

    [Fact]
    public void FighterMovementKeysDriveItsAnimator()
    {
        Game.Boot();
        var body = new GameObject("Fighter");
        body.AddComponent<Rigidbody>();
        var animator = body.AddComponent<Animator>();
        // Only these triggers exist; SetTrigger with a name the controller lacks does nothing.
        foreach (var state in new[] { "Jump", "AttackA", "AttackB" })
            animator.controller[state] = new StateMachineBehaviour[0];
        body.AddComponent<FighterMovement>();
        Play("Horizontal=1");
        Assert.True(animator.GetBool("Walk") && !animator.GetBool("Moon_Walk"));
        Play("Horizontal=-1");
        Assert.True(animator.GetBool("Moon_Walk") && !animator.GetBool("Walk"));
        // With no empty frames between, each trigger replaces the state before it can return to
        // Idle.
        foreach (var (key, state) in new[] { ("W", "Jump"), ("F", "AttackA"), ("G", "AttackB"), ("UpArrow", "Jump") })
        {
            Play(key);
            Assert.Equal(state, animator.stateName);
        }
    }

    [Fact]
    public void MirrorMatchKeepsEachFightersStateItsOwn()
    {
        // Both fighters are Kai, and each clone's animator gets its own copies of the state
        // behaviours; only the one that is hit takes TAKE_HIT and Kai's 10 damage.
        var fighters = Battle("Selection.Select_Fighter_Player1=0");
        Play(walkIn);
        Play("F", "");
        Assert.Equal(new[] { FighterStates.ATTACK, FighterStates.TAKE_HIT }, fighters.Select(f => f.currentState));
        Assert.Equal(new[] { 100f, 90f }, fighters.Select(f => f.health));
    }

    [Fact]
    public void MeterStopsAtHundredAndUltraNeedsItFull()
    {
        var fighters = Battle();
        Play(walkIn);
        // H with an empty meter does nothing; the three hits of 25 take Kai to 25 and Brutus's
        // meter to 34, then 68, then 100 rather than 102.
        Play("H", "", "", "F", "", "", "G", "", "", "F", "", "");
        Assert.Equal(100, fighters[0].counter);
        Assert.Equal(25, fighters[1].health);
        // With the meter full, H is the Ultra, which takes Kai's last 25.
        Play("H", "");
        Assert.Equal(0, fighters[1].health);
    }

    [Fact]
    public void NoDamageOutOfReachOrWhileBlockingOrHit()
    {
        var fighters = Battle();
        // At the start the fighters are out of reach, so F misses.
        Play("F", "", "");
        Play(walkIn);
        // Kai blocks the first F and the second lands for 25; G comes the very next frame, while
        // Kai is still hit, and does nothing.
        Play("F Comma", "", "", "F", "G", "");
        Assert.Equal(75, fighters[1].health);
    }
}
