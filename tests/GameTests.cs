/*
 * xUnit tests drive the basketball scene through Program's input helpers. They check which windows
 * are open, HUD text, sound and log lines printed to the console, and static game state. xUnit
 * builds a new instance per test, so the constructor redirects Console into a fresh writer,
 * reloads the scene and presses OnMenu before each test. Tests run one at a time because the
 * scene, Time, PlayerPrefs, Application.platform and the game's static fields are process-wide and
 * carry over between tests.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {

    /// <summary>
    /// PlayerPrefs keys whose values the tests expect to read "Selected" or "NotSelected".
    /// </summary>
    static readonly string[] Modes = { "Tutorial", "UmissUloose", "UnderMin", "LivesRemain" };
    readonly StringWriter output = new StringWriter();

    public GameTests() {
        // Output is redirected before Load, so lines printed by Awake, OnEnable and the first
        // Start are captured too.
        Console.SetOut(output);
        Host.Load(Program.BasketBallNew);
        Program.Press("OnMenu");
    }

    /// <summary>
    /// The implicit bool turns Find's null into false, so a window whose parent is inactive also
    /// counts as closed.
    /// </summary>
    static bool Open(string window) {
        return GameObject.Find(window);
    }

    static string Hud(string text) {
        // Throws if the text object is not live, since Find then returns null.
        return GameObject.Find(text).GetComponent<TextMesh>().text;
    }

    static bool Animated(string parameter) {
        // Throws KeyNotFoundException if the parameter was never set, because the dictionary holds
        // only names that were set.
        return GameObject.Find("Player").GetComponent<Animator>().parameters[Animator.StringToHash(parameter)];
    }

    /// <summary>
    /// Shoots straight up the screen by dy pixels, then waits 5 s, which is 300 frames at timeScale
    /// 1, so the ball lands and the game reacts.
    /// </summary>
    static void Shot(float dy) {
        Program.Swipe(0, dy);
        Host.Wait(5);
    }

    [Fact]
    public void StartShowsModeWindowWithMusicAndNoModeSelected() {
        Assert.False(Open("Home"));
        Assert.True(Open("Mode"));
        Assert.True(GameObject.Find("tk2dCamera0").GetComponent<AudioController>().mainSound.isPlaying);
        Assert.False(Global.CAN_SWIPE);
        foreach (string mode in Modes)
            Assert.Equal("NotSelected", PlayerPrefs.GetString(mode));
    }

    [Theory]
    [InlineData("OnTutorial", "Tutorial")]
    [InlineData("OnUmissUloose", "UmissUloose")]
    [InlineData("OnUnderMin", "UnderMin")]
    [InlineData("OnLivesRemain", "LivesRemain")]
    public void ModeButtonSelectsOnlyThatModeAndStartsPlay(string button, string mode) {
        Program.Press(button);
        foreach (string other in Modes)
            Assert.Equal(other == mode ? "Selected" : "NotSelected", PlayerPrefs.GetString(other));
        Assert.True(Open("Play"));
        Assert.True(Animated("isIdle"));
        Assert.True(Global.CAN_SWIPE);
        Assert.Equal(mode == "UnderMin", Open("Time"));
        // UnderMin is expected to show 59 on the timer, LivesRemain 5 balls and the other modes 0.
        Assert.Equal(mode == "UnderMin" ? "59" : mode == "LivesRemain" ? "5" : "0", Hud(mode == "UnderMin" ? "Time" : "BallLeft"));
    }

    [Fact]
    public void SwipeReleasesTheBallAndBringsANewOneAfterASecond() {
        Program.Press("OnTutorial");
        Transform first = LevelManager.currentBall;
        Program.Swipe(0, 320);
        // The swipe takes 6 frames and the waits 18 and 42 more, so the checks fall about 0.4 s
        // and 1.1 s after the touch began.
        Host.Wait(0.3f);
        Assert.False(first.rigidbody.isKinematic);
        Assert.True(first.rigidbody.velocity.y > 0 && first.rigidbody.velocity.z > 0);
        Assert.False(Global.CAN_SWIPE);
        Host.Wait(0.7f);
        Assert.True(Global.CAN_SWIPE);
        Assert.False(Animated("takeAim"));
    }

    [Fact]
    public void BasketScoresAndMovesThePlayerToTheNextSpot() {
        Program.Press("OnLivesRemain");
        Shot(320);
        Assert.Contains("Sound: hit", output.ToString());
        Assert.Equal(1, BallScript.scoreCount);
        Assert.Equal(5, BallScript.BallLeft);
        // (-4, 0, 2) is BBPlayerPositions[1], the spot after the starting one.
        Assert.Equal("(-4.0, 0.0, 2.0)", GameObject.Find("Player").transform.position.ToString());
        Assert.True(GameObject.Find("Main Camera").transform.position.z < 2);
    }

    [Fact]
    public void MissesCostBallsInLivesRemainUntilTheGameIsOver() {
        Program.Press("OnLivesRemain");
        // Swipes of 400 and 200 are expected to miss, 320 to score; five misses use up
        // LivesRemain's 5 balls.
        Shot(400);
        Assert.Contains("Sound: miss", output.ToString());
        Assert.Equal("4", Hud("BallLeft"));
        Assert.False(LevelManager.currentBall.gameObject.activeSelf);
        for (int i = 0; i < 4; i++)
            Shot(200);
        Assert.True(Open("GameComplete"));
    }

    [Fact]
    public void OneMissEndsUmissUloose() {
        Program.Press("OnUmissUloose");
        Shot(200);
        Assert.True(Open("GameComplete"));
        Assert.False(Open("Play") || Open("Pause"));
        Assert.False(GameObject.Find("tk2dCamera0").GetComponent<AudioController>().mainSound.isPlaying);
        Assert.False(Global.CAN_SWIPE);
        Program.Back();
        Assert.False(Open("Pause"));
    }

    [Fact]
    public void UnderMinCountsDownAndEndsAfterSixtySeconds() {
        Program.Press("OnUnderMin");
        Host.Wait(30);
        // 30 s after starting from 59 the timer is expected to read 29.
        Assert.Equal("29", Hud("Time"));
        Host.Wait(30);
        Assert.True(Open("GameComplete"));
    }

    [Fact]
    public void TwentiethBasketCompletesTheTutorial() {
        Program.Press("OnTutorial");
        // Setting the score directly makes the next basket the twentieth.
        BallScript.scoreCount = 19;
        Shot(320);
        Assert.True(Open("Tutorial"));
        Assert.False(Open("Play"));
        Assert.False(Global.CAN_SWIPE);
        Program.Back();
        Assert.False(Open("Pause"));
    }

    [Fact]
    public void ShortSwipesAndSwipesOffPlayDoNotShoot() {
        // This first swipe happens while the Mode window is open and must not shoot; the later
        // 20-pixel swipe is too short to shoot.
        Program.Swipe(0, 320);
        Program.Press("OnLivesRemain");
        Program.Swipe(0, 20);
        Host.Wait(0.5f);
        Assert.True(Global.CAN_SWIPE);
        Assert.True(LevelManager.currentBall.rigidbody.isKinematic);
    }

    [Fact]
    public void DragHeldOverASecondShootsOncePowerPassesAFifth() {
        Program.Press("OnLivesRemain");
        Host.touch = new Vector2(Screen.width / 2, 0);
        // Host.Send is used without frames between the drags, so each drag's effect is checked on
        // its own: 100 px must not shoot, the next 100 px must.
        Host.Send("OnPress", true);
        Host.Wait(1.1f);
        Host.touch = new Vector2(Screen.width / 2, 100);
        Host.Send("OnDrag", new Vector2(0, 100));
        Assert.True(Global.CAN_SWIPE);
        Host.touch = new Vector2(Screen.width / 2, 200);
        Host.Send("OnDrag", new Vector2(0, 100));
        Assert.False(Global.CAN_SWIPE);
    }

    [Fact]
    public void NewShotWaitsUntilTheLastBallLands() {
        Program.Press("OnLivesRemain");
        Program.Swipe(0, 320);
        Host.Wait(1.2f);
        // A swipe 1.2 s after a shot is expected to leave swiping enabled without firing, while
        // the first ball is still out; 3 s later a swipe fires.
        Program.Swipe(0, 320);
        Assert.True(Global.CAN_SWIPE);
        Host.Wait(3);
        Program.Swipe(0, 320);
        Assert.False(Global.CAN_SWIPE);
    }

    [Fact]
    public void OfferwallShowsOnEverySecondGameOverOnAndroid() {
        Application.platform = RuntimePlatform.Android;
        try {
            bool[] shown = new bool[3];
            for (int i = 0; i < 3; i++) {
                // Only output printed during this round is searched, starting from the length
                // recorded here.
                int before = output.ToString().Length;
                Program.Press("OnMenu");
                Program.Press("OnUmissUloose");
                Shot(200);
                shown[i] = output.ToString().Substring(before).Contains("offerwall");
            }
            Assert.True(shown[0] != shown[1] && shown[1] != shown[2]);
        }
        finally {
            // The platform is static, so it is restored even when an assertion fails, keeping
            // later tests off the Android path.
            Application.platform = RuntimePlatform.LinuxPlayer;
        }
    }

    [Fact]
    public void BackKeyPausesOnlyDuringPlayAndContinueResumes() {
        Program.Back();
        Assert.False(Open("Pause"));
        Program.Press("OnLivesRemain");
        Program.Back();
        Assert.True(Open("Pause"));
        // Exact float equality holds because the expected value is the same literal the game is
        // expected to store.
        Assert.Equal(0.001f, Time.timeScale);
        Program.Press("OnContinue");
        Assert.True(Open("Play"));
        Assert.False(Open("Pause"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void RestartGoesStraightBackIntoPlayInTheSameMode() {
        Program.Press("OnUnderMin");
        Shot(320);
        Program.Press("OnRestart");
        Assert.True(Open("Play"));
        Assert.False(Open("Mode"));
        Assert.Equal(0, BallScript.scoreCount);
        Assert.Equal("Selected", PlayerPrefs.GetString("UnderMin"));
        // Restart is expected to record startTime within the same frame, so the two times are
        // equal.
        Assert.Equal(Time.time, LevelManager.startTime);
    }

    [Fact]
    public void MenuResetsToModeWindowAndBackStopsMusicAndReloads() {
        Program.Press("OnLivesRemain");
        Shot(200);
        Program.Back();
        Program.Press("OnMenu");
        Assert.True(Open("Mode"));
        Assert.Equal(5, BallScript.BallLeft);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("NotSelected", PlayerPrefs.GetString("LivesRemain"));
        Program.Press("OnBack");
        Assert.Contains("Sound stops: main music", output.ToString());
        Assert.True(Open("Mode"));
    }

    [Fact]
    public void CameraResetsBehindThePlayerAndFollowsUp() {
        Transform camera = GameObject.Find("Main Camera").transform;
        float y = camera.position.y;
        Program.Press("SmoothFollow");
        Host.Wait(1);
        Assert.True(camera.position.y > y + 1);
        Global.POWER_SLIDER.sliderValue = 0.5f;
        MyCamera.instance.Reset(new Vector3(0, 7, 0));
        Assert.True(camera.position.z < 0);
        // The camera's forward must point at Global.TARGET within 0.01, comparing unit vectors.
        Assert.True((camera.forward - (Global.TARGET.position - camera.position).normalized).magnitude < 0.01f);
        Assert.Equal(0, Global.POWER_SLIDER.sliderValue);
    }

    [Fact]
    public void ShakeVibratesOnlyWhereTheDeviceSupportsIt() {
        Program.Press("Shake");
        Assert.DoesNotContain("vibrates", output.ToString());
        SystemInfo.supportsVibration = true;
        Program.Press("Shake");
        // The flag is static and would leak into later tests, so it is cleared right after the
        // press, which has already vibrated.
        SystemInfo.supportsVibration = false;
        Assert.Contains("vibrates", output.ToString());
    }

    [Fact]
    public void PlayerAnimationCallsSetTheirTriggers() {
        Program.Press("OnIdle");
        Program.Press("OnTakeAim");
        Program.Press("OnShoot");
        Assert.True(Animated("Idle") && Animated("TakeAim") && Animated("Shoot"));
    }
}
