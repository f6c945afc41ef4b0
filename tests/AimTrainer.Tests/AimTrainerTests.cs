/*
 * Drives the trainer the way a player would: Program.Start opens it, Program.Run takes one text
 * command at a time and returns the screen as text, and each test checks that text, the scene's
 * objects and the files saved to disk. Each test gets its own temporary folder, set as the
 * persistent data path in the constructor and deleted in Dispose, so settings and saved results
 * never carry over between tests. The helpers aim the camera by turning angle differences into
 * mouse movement, and they fire or hold until a set number of hits is scored.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;
using Object = UnityEngine.Object;

// One test for each thing the trainer does, then the rules those rest on; all through the example's scene and commands.
public class AimTrainerTests : IDisposable {
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets a new folder.
    /// </summary>
    readonly string folder = Directory.CreateTempSubdirectory("aimtrainer").FullName;

    public AimTrainerTests() {
        // This has to be set before Program.Start, because settings.json and the saves folder are
        // read and written under this path.
        Application.persistentDataPath = folder;
    }

    /// <summary>
    /// The delete is recursive, so it also removes the saves subfolder.
    /// </summary>
    public void Dispose() => Directory.Delete(folder, true);

    /// <summary>
    /// ToArray makes every command run in order; calling Last directly on the projected array could
    /// run only the final command. With no commands, Last throws.
    /// </summary>
    static string Run(params string[] commands) => commands.Select(Program.Run).ToArray().Last();

    /// <summary>
    /// This takes the first camera found, so the scene is expected to have one; with none, the
    /// index throws.
    /// </summary>
    static Transform Camera => Object.FindObjectsOfType<Camera>()[0].transform;

    /// <summary>
    /// Rotating +z gives the view's centre line, the same direction Camera.ViewportPointToRay
    /// builds for the point (0.5, 0.5).
    /// </summary>
    static Vector3 Forward => Camera.rotation * new Vector3(0, 0, 1);

    /// <summary>
    /// Angle about the vertical, zero along +z and positive toward +x: (1, 0, 1) gives 45.
    /// </summary>
    static float Yaw(Vector3 v) => MathF.Atan2(v.x, v.z) * 180 / MathF.PI;

    /// <summary>
    /// Angle above the horizontal, always within -90 to 90: (0, 1, 1) gives 45.
    /// </summary>
    static float Pitch(Vector3 v) => MathF.Atan2(v.y, MathF.Sqrt(v.x * v.x + v.z * v.z)) * 180 / MathF.PI;

    // Turns the camera onto the target, at the default sensitivity of 0.5 degrees a unit of mouse movement
    static void AimAt(Component target) {
        Vector3 to = target.transform.position - Camera.position;
        // Doubling turns degrees into mouse units at 0.5 degrees a unit, so a target 20 degrees
        // right and 10 below becomes "look 40 -20". Invariant formatting keeps a decimal point
        // whatever the machine's culture.
        Program.Run(FormattableString.Invariant($"look {(Yaw(to) - Yaw(Forward)) * 2} {(Pitch(to) - Pitch(Forward)) * 2}"));
    }

    static void HitStaticTargets(int count) {
        for (int i = 0; i < count; i++) {
            // The target is found again on every pass, because a hit moves it elsewhere.
            AimAt(Object.FindObjectsOfType<Target>()[0]);
            // ShootingStaticTargets also waits 0.2 seconds before its second shot.
            Run("fire", "wait 0.2");
        }
    }

    static void HitTrackingTarget(TrackingTarget target, int count) {
        for (int i = 0; i < count; i++) {
            // The target keeps moving, so it is aimed at again before each hold.
            AimAt(target);
            Run("hold 0.1");
        }
    }

    /// <summary>
    /// Tracking targets drift only along x, so a change in y or z shows a jump.
    /// </summary>
    static (float, float) Across(Component target) => (target.transform.position.y, target.transform.position.z);

    string Saved(string file) => File.ReadAllText(Path.Combine(folder, file));

    [Fact]
    public void StartOpensTheMenuAndWritesDefaultSettings() {
        string screen = Program.Start();

        Assert.StartsWith("cursor: free, shown\nMenuCanvas\n  Gridshot (shaded)\n    Name: \"Gridshot\"\n    Play [Play]\n    Stats [Stats]\n  Tracking\n    Name: \"Tracking\"", screen);
        // The first start writes the defaults: 144 fps and sensitivity 50.
        Assert.Equal("{\"fps\":144,\"sensitivity\":50,\"masterVolume\":0,\"sfxVolume\":0,\"guiVolume\":0}", Saved("settings.json"));
        Assert.Equal(144, Application.targetFrameRate);
    }

    [Fact]
    public void StartLoadsSavedSettings() {
        // A file that already exists is read instead of being replaced by the defaults.
        File.WriteAllText(Path.Combine(folder, "settings.json"), "{\"fps\":60,\"sensitivity\":20,\"masterVolume\":-10,\"sfxVolume\":0,\"guiVolume\":0}");

        Program.Start();

        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(20, Object.FindObjectsOfType<CameraController>()[0].sens);
    }

    [Fact]
    public void PlayShowsTheScenesTargetsAndHud() {
        Program.Start();

        string screen = Run("click Gridshot/Play");

        var targets = Object.FindObjectsOfType<Target>();
        // The Gridshot scene holds three targets, each within a box of 12 by 6 by 2.
        Assert.Equal(3, targets.Length);
        Assert.All(targets, t => {
            Assert.Equal(1, t.transform.localScale.x);
            Assert.InRange(t.transform.position.x, -6, 6);
            Assert.InRange(t.transform.position.y, -1.4f, 4.6f);
            Assert.InRange(t.transform.position.z, 14, 16);
        });
        Assert.StartsWith("cursor: locked, hidden\nHUD\n  Title: \"Gridshot\"\n  Accuracy: \"100% accuracy\"\n  Hits: \"0 hits\"\n  Time: \"1:00\"\n", screen);
        Assert.DoesNotContain("MenuCanvas", screen);
    }

    [Fact]
    public void MouseMovementTurnsTheCameraAndTheHolderFollowsThePlayer() {
        Program.Start();
        Run("click Gridshot/Play", "look 40 -20");

        // "look 40 -20" at 0.5 degrees a unit gives yaw 20 and pitch -10; a positive second number
        // raises the view.
        Assert.Equal(20, Yaw(Forward), 3);
        Assert.Equal(-10, Pitch(Forward), 3);

        Object.FindObjectsOfType<PlayerStateManager>()[0].transform.position = new Vector3(3, 1, 2);
        Run("wait 0.02");
        // After one frame, the camera's holder sits 1.6 above the player's new position.
        Assert.True(Vector3.Distance(new Vector3(3, 1.6f, 2), Camera.parent.position) < 1e-4);
    }

    [Fact]
    public void ShootingStaticTargetsCountsHitsAndMisses() {
        Program.Start();
        Run("click Gridshot/Play");
        var target = Object.FindObjectsOfType<Target>()[0];
        Vector3 before = target.transform.position;

        AimAt(target);
        string screen = Run("fire");

        Assert.Contains("Accuracy: \"100% accuracy\"\n  Hits: \"1 hit\"", screen);
        Assert.Contains("sounds: hit", screen);
        Assert.NotEqual(before, target.transform.position);
        // "look 0 120" turns the view 60 degrees up, off the target, so one hit in two shots reads
        // 50%.
        Assert.Contains("Accuracy: \"50% accuracy\"\n  Hits: \"1 hit\"", Run("wait 0.2", "look 0 120", "fire"));
    }

    [Fact]
    public void TrackingTargetsMoveAndJumpWhenTheirHealthRunsOut() {
        Program.Start();
        Run("click Tracking/Play");
        var target = Object.FindObjectsOfType<TrackingTarget>().Single();
        Vector3 start = target.transform.position;
        Assert.Equal(1.5f, target.transform.localScale.x);

        Run("wait 0.5");
        // After half a second the target has moved along x while y and z are unchanged.
        Assert.NotEqual(start.x, target.transform.position.x);
        Assert.Equal((start.y, start.z), Across(target));

        // Nine holds of 0.1 seconds leave it in place; the tenth runs out its health and makes it
        // jump.
        HitTrackingTarget(target, 9);
        Assert.Equal((start.y, start.z), Across(target));
        HitTrackingTarget(target, 1);
        Assert.NotEqual((start.y, start.z), Across(target));
        // With full health again, the next hit leaves it moving: at most 0.08 a frame, over six frames
        Vector3 jumped = target.transform.position;
        HitTrackingTarget(target, 1);
        Assert.InRange(Vector3.Distance(jumped, target.transform.position), 0, 0.5f);
        Assert.Contains("Hits: \"11 hits\"", Program.Screen());
    }

    [Fact]
    public void TimedRoundEndsOnTheEndScreenAndSavesTheFirstResult() {
        Program.Start();
        Run("click Gridshot/Play");
        HitStaticTargets(1);

        // The 0.2 seconds waited in HitStaticTargets plus 0.8 makes one full second, so the clock
        // reads 0:59.
        Assert.Contains("Time: \"0:59\"", Run("wait 0.8"));
        string screen = Run("wait 59");

        // The rating is hits times the accuracy percentage: 1 × 100 = 100.
        Assert.StartsWith("cursor: free, shown\nEndCanvas\n  Scene: \"Gridshot\"\n  Title: \"Current Stats\"\n  Accuracy: \"100% accuracy\"\n  Hits: \"1 hit\"\n  Rating: \"100 rating\"\n  Replay [Replay]", screen);
        Assert.DoesNotContain("HUD", screen);
        Assert.Contains("\"highestRating\":100", Saved("saves/Gridshot.json"));
    }

    [Fact]
    public void EndScreenReplaysOrReturnsToTheMenu() {
        Program.Start();
        Run("click Gridshot/Play", "wait 60");

        string screen = Run("click Replay");
        Assert.Contains("HUD\n  Title: \"Gridshot\"\n  Accuracy: \"100% accuracy\"\n  Hits: \"0 hits\"\n  Time: \"1:00\"", screen);
        Assert.DoesNotContain("EndCanvas", screen);
        Assert.Equal(3, Object.FindObjectsOfType<Target>().Length);

        Run("wait 60");
        screen = Run("click Return");
        Assert.Contains("MenuCanvas", screen);
        Assert.DoesNotContain("EndCanvas", screen);
        // Escape from the menu starts a round; after 60 seconds, another Escape leaves no end
        // screen showing.
        Run("key Escape", "wait 60");
        Assert.DoesNotContain("EndCanvas", Run("key Escape"));
    }

    [Fact]
    public void EscapePausesAndResumes() {
        Program.Start();
        // The targets made in that frame take their places in the next
        string screen = Run("key Escape", "wait 0.02");
        Assert.Contains("Title: \"Gridshot\"", screen);
        AimAt(Object.FindObjectsOfType<Target>()[0]);

        screen = Run("key Escape", "fire", "wait 3");
        // While paused, firing and waiting change nothing: still 0 hits and 1:00 on the clock,
        // with the menu shown over the HUD.
        Assert.StartsWith("cursor: free, shown\nHUD\n  Title: \"Gridshot\"\n  Accuracy: \"100% accuracy\"\n  Hits: \"0 hits\"\n  Time: \"1:00\"\nMenuCanvas", screen);

        screen = Run("key Escape", "fire", "wait 1");
        // Escape resumes the round: the aim made before the pause now scores, and one second comes
        // off the clock.
        Assert.StartsWith("cursor: locked, hidden\nHUD\n  Title: \"Gridshot\"\n  Accuracy: \"100% accuracy\"\n  Hits: \"1 hit\"\n  Time: \"0:59\"\n", screen);
        Assert.DoesNotContain("MenuCanvas", screen);
    }

    [Fact]
    public void ChangeModeTogglesFreeplayWithNoClock() {
        Program.Start();

        Assert.Contains("ChangeMode [Freeplay]", Run("click ChangeMode"));
        // In Freeplay, 61 seconds pass and no end screen appears.
        string screen = Run("click Gridshot/Play", "wait 61");
        Assert.Contains("Time: \"Freeplay\"", screen);
        Assert.DoesNotContain("EndCanvas", screen);
        Assert.Contains("ChangeMode [Timed]", Run("key Escape", "click ChangeMode"));
    }

    [Fact]
    public void StatsPopupShowsTheSavedBestAndCloses() {
        Directory.CreateDirectory(Path.Combine(folder, "saves"));
        File.WriteAllText(Path.Combine(folder, "saves", "Gridshot.json"), "{\"highestTargetCount\":12,\"highestAccuracy\":80,\"highestRating\":960,\"hasPlayed\":true}");
        Program.Start();

        // The rating saved in the file is shown as it stands; 12 × 80 gives the same 960.
        Assert.Contains("StatsCanvas\n  Scene: \"Gridshot\"\n  Accuracy: \"80% accuracy\"\n  Hits: \"12 hits\"\n  Rating: \"960 rating\"\n  Return [Return]", Run("click Gridshot/Stats"));
        Assert.DoesNotContain("StatsCanvas", Run("click Return"));
        Run("click Gridshot/Stats");
        // Return, a shot and Escape each close the popup.
        Assert.DoesNotContain("StatsCanvas", Run("fire"));
        Run("click Gridshot/Stats");
        Assert.DoesNotContain("StatsCanvas", Run("key Escape"));
    }

    [Fact]
    public void SettingsShowSaveApplyAndPutBack() {
        Program.Start();
        var camera = Object.FindObjectsOfType<CameraController>()[0];
        // Reflection reads the mixer from its private field so that the test can check the level
        // that was applied.
        var mixer = (AudioMixer)typeof(SoundMixerManager).GetField("audioMixer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Object.FindObjectsOfType<SoundMixerManager>()[0]);

        // The sensitivity shown is the slider value divided by 100. Both volume readings, 0 as 80%
        // and -30 as 50%, fit percent = 80 + slider value.
        Assert.Contains("SettingsCanvas\n  Sensitivity: 50\n  SensitivityValue: \"0.5\"\n  FPS: 144\n  FPSValue: \"144\"\n  MasterVolume: 0\n  MasterVolumeValue: \"80%\"", Run("click Settings"));
        string screen = Run("slide Sensitivity 100", "slide FPS 240", "slide MasterVolume -30");
        Assert.Contains("SensitivityValue: \"1\"\n  FPS: 240\n  FPSValue: \"240\"\n  MasterVolume: -30\n  MasterVolumeValue: \"50%\"", screen);

        Run("click Save");
        Assert.Equal("{\"fps\":240,\"sensitivity\":100,\"masterVolume\":-30,\"sfxVolume\":0,\"guiVolume\":0}", Saved("settings.json"));
        Assert.Equal(100, camera.sens);
        Assert.Equal(240, Application.targetFrameRate);
        Assert.True(mixer.GetFloat("masterVolume", out float volume) && volume == -30);

        // Slides not saved are dropped on Return; the reopened settings and the mixer still hold
        // the saved values.
        Assert.Contains("MenuCanvas", Run("slide Sensitivity 10", "slide MasterVolume 0", "click Return"));
        Assert.Contains("Sensitivity: 100\n  SensitivityValue: \"1\"", Run("click Settings"));
        Assert.True(mixer.GetFloat("masterVolume", out volume) && volume == -30);
    }

    [Fact]
    public void HoverGrowsAnEntryAndLeavingShrinksIt() {
        Program.Start();

        Assert.Contains("sounds: hover", Run("hover Gridshot"));
        Assert.Contains("Gridshot (shaded) (scale 1.05)", Run("wait 0.3"));
        Assert.Contains("Gridshot (shaded)\n", Run("leave Gridshot", "wait 0.3"));
        // The sounds are listed on the screen text, and no AudioSource object is left in the
        // scene.
        Assert.Empty(Object.FindObjectsOfType<AudioSource>());
    }

    [Fact]
    public void RoundsAreRatedAndOnlyABetterRatingIsANewBest() {
        Program.Start();
        Run("click Gridshot/Play");
        HitStaticTargets(2);
        Run("look 0 120", "fire");
        // Two hits in three shots is 66.7%, shown as 67%; the rating 134 = 2 × 67 uses the rounded
        // figure.
        Assert.Contains("Accuracy: \"67% accuracy\"\n  Hits: \"2 hits\"\n  Rating: \"134 rating\"", Run("wait 60"));

        string screen = Run("click Replay", "wait 60");
        // A round with no shots rates 0, which does not beat 134, so the saved best stays.
        Assert.Contains("Title: \"Current Stats\"\n  Accuracy: \"0% accuracy\"\n  Hits: \"0 hits\"\n  Rating: \"0 rating\"", screen);
        Assert.Contains("Title: \"Highest Stats\"\n  Accuracy: \"67% accuracy\"\n  Hits: \"2 hits\"\n  Rating: \"134 rating\"", screen);

        Run("click Replay");
        HitStaticTargets(2);
        screen = Run("wait 60");
        // 2 × 100 = 200 beats 134, so this round becomes the new best and is saved.
        Assert.Contains("Title: \"New Best!\"\n  Accuracy: \"100% accuracy\"\n  Hits: \"2 hits\"\n  Rating: \"200 rating\"", screen);
        Assert.Contains("Title: \"Previous Best\"\n  Accuracy: \"67% accuracy\"\n  Hits: \"2 hits\"\n  Rating: \"134 rating\"", screen);
        Assert.Contains("\"highestRating\":200", Saved("saves/Gridshot.json"));
    }

    [Fact]
    public void FpsOf500AndAboveIsShownAsInfinite() {
        Program.Start();

        Assert.Contains("FPSValue: \"Inf.\"", Run("click Settings", "slide FPS 500", "click Save"));
        // 500 and above gives a target frame rate of 0 and shows "Inf.".
        Assert.Equal(0, Application.targetFrameRate);
    }

    [Fact]
    public void PitchIsHeldWithin90Degrees() {
        Program.Start();
        Run("click Gridshot/Play");

        // 400 units would be 200 degrees up; the pitch stops at 90.
        Run("look 0 400");
        Assert.Equal(90, Pitch(Forward), 1);
        Run("look 0 -1000");
        Assert.Equal(-90, Pitch(Forward), 1);
    }

    [Fact]
    public void StatsPopupOfASceneNotPlayedShowsItsStatus() {
        Program.Start();

        Assert.Contains("StatsCanvas\n  Scene: \"Tracking\"\n  Status: \"Not played yet\"\n  Return [Return]", Run("click Tracking/Stats"));
    }

    [Fact]
    public void InvincibleTrackingTargetNeverJumps() {
        Program.Start();
        // The flag is set on the scene's entry before Play, so the round starts with it.
        SceneController.Instance.gameScenes.Find(s => s.name == "Tracking").isInvincible = true;
        Run("click Tracking/Play");
        var target = Object.FindObjectsOfType<TrackingTarget>().Single();
        var across = Across(target);

        // Twelve holds would make an ordinary target jump at the tenth; this one stays on its line
        // and still counts every hit.
        HitTrackingTarget(target, 12);

        Assert.Equal(across, Across(target));
        Assert.Contains("Hits: \"12 hits\"", Program.Screen());
    }
}
