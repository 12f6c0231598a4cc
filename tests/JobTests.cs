/*
 * Drives the Level and Menu scenes through Engine one frame at a time, with keys held, and checks
 * the object state that results. Each test starts with Load, which loads a scene by name and steps
 * one empty frame. Run and RunUntil then step Engine.Frame with chosen keys, and Place moves the
 * Player and steps once more. Assertions read objects back through Find, which searches
 * Engine.objects by name on every call, so reloaded and destroyed objects are seen as they are
 * now.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in's world is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each job played through the example's own scenes and the frame loop.</summary>
public class JobTests
{
    /// <summary>
    /// Runs once, before any test in the class uses it, so the scene names that Load asks for are
    /// registered first.
    /// </summary>
    static JobTests() => Scenes.Register();

    /// <summary>
    /// Returns the first object with that exact name, or null when none matches; tests rely on null
    /// to see that an object was destroyed.
    /// </summary>
    private static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name);
    /// <summary>
    /// These look the object up again on every read, so after a reload they reach the new
    /// instances; if the object is gone they throw instead of returning null.
    /// </summary>
    private static PlayerControl Player => Find("Player").GetComponent<PlayerControl>();
    private static EnemyControl Enemy => Find("Enemy").GetComponent<EnemyControl>();
    private static float Alpha(string icon) => Find(icon).GetComponent<Image>().color.a;
    private static float BarSize => Find("HealthBar").GetComponent<Scrollbar>().size;

    /// <summary>
    /// Passes the same held keys to each of the frames; a count of 0 steps nothing.
    /// </summary>
    private static void Run(int frames, params string[] keys)
    {
        for (int i = 0; i < frames; i++)
            Engine.Frame(keys);
    }

    /// <summary>
    /// Checks done before each frame and gives up after 600 frames without failing, so the
    /// assertions that follow must catch a condition that was never met.
    /// </summary>
    private static void RunUntil(System.Func<bool> done, params string[] keys)
    {
        for (int i = 0; i < 600 && !done(); i++)
            Engine.Frame(keys);
    }

    /// <summary>
    /// The empty frame lets the new scene run once before a test reads it or drives it.
    /// </summary>
    private static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Run(1);
    }

    /// <summary>
    /// The empty frame lets the engine act on the new position before the test's next input.
    /// </summary>
    private static void Place(float x)
    {
        Find("Player").transform.position = new Vector3(x, 0);
        Run(1);
    }

    [Fact]
    public void Job1_WalkTurnsTheSpriteAndFiresTheAnimatorTriggers()
    {
        Load("Level");
        var anim = Find("Player").GetComponent<Animator>();
        // The walk trigger fires on the very first frame that d is held, and 29 more frames carry
        // the player past x 1.
        Run(1, "d");
        Assert.Equal("MakoIdleToWalk", anim.lastTrigger);
        Run(29, "d");
        float x = Find("Player").transform.position.x;
        Assert.True(x > 1);
        // Releasing the key for one frame switches the trigger back to idle.
        Run(1);
        Assert.Equal("WalkToMakoIdle", anim.lastTrigger);
        Run(60, "a");
        Assert.True(Find("Player").transform.position.x < x);
        // A y component of magnitude 1 in the rotation quaternion is a half turn about y, so
        // walking left faces the sprite the other way; this is checked to 3 decimals.
        Assert.Equal(1, System.Math.Abs(Find("Player").transform.rotation.y), 3);
        Run(1, "w");
        Run(1);
        Assert.Equal("WalkToJump", anim.lastTrigger);
    }

    [Fact]
    public void Job2_TwoJumpsInTheAirThenNoneUntilTheFloor()
    {
        float[] heights = new float[2];
        // Both runs press w twice, with two idle frames after each press; run 0 then sends no key
        // and run 1 a third w. Equal heights show that the third press in the air did nothing.
        for (int third = 0; third < 2; third++)
        {
            Load("Level");
            Run(1, "w");
            Run(2);
            Run(1, "w");
            Run(2);
            Run(1, third == 1 ? "w" : "");
            Run(1);
            heights[third] = Find("Player").transform.position.y;
        }
        Assert.True(heights[0] > 0.3f);
        Assert.Equal(heights[0], heights[1]);
        // Waits for a vertical velocity of exactly zero, which is taken as landing, and then shows
        // that w works again on the floor.
        RunUntil(() => Player.rb.velocity.y == 0);
        Run(2, "w");
        Assert.True(Player.rb.velocity.y > 0);
    }

    [Fact]
    public void Job3_SwordHitsTheEnemyOnTheRayOnly()
    {
        Load("Level");
        // From the starting position the swing misses, so health stays at 100.
        Run(1, "j");
        Assert.Equal(100, Enemy.health);
        Place(26);
        Run(1, "j");
        Assert.Equal(90, Enemy.health);
        // One frame with a held turns the player left, so the hit from x 29 comes from the other
        // side; each hit takes 10.
        Run(1, "a");
        Place(29);
        Run(1, "j");
        Assert.Equal(80, Enemy.health);
    }

    [Fact]
    public void Job4_ThrowSpendsAKnifeUnlessCoolingDownOrOut()
    {
        Load("Level");
        // One throw spends one of the 5 starting knives and spawns a clone at (2, 0.75) that moves
        // right at 15.
        Run(1, "k");
        Assert.Equal(4, Player.kunai);
        var kunai = Find("Kunai(Clone)").transform;
        Assert.Equal((2f, 0.75f), (kunai.position.x, kunai.position.y));
        Assert.Equal(15, kunai.GetComponent<Rigidbody2D>().velocity.x);
        Run(1);
        // A second press two frames later is ignored, which shows a cooldown.
        Run(1, "k");
        Assert.Equal(4, Player.kunai);
        // With no knives left, even after 80 frames the press spawns nothing, and the first knife
        // is still the only clone.
        Player.kunai = 0;
        Run(80);
        Run(1, "k");
        Assert.Single(Engine.objects, o => o.name == "Kunai(Clone)");
        Player.kunai = 1;
        Run(1, "a");
        Run(1, "a", "k");
        // Last picks the newest clone; when thrown facing left, its speed is -15.
        Assert.Equal(-15, Engine.objects.Last(o => o.name == "Kunai(Clone)").GetComponent<Rigidbody2D>().velocity.x);
    }

    [Fact]
    public void Job5_KunaiHitsForSixDoubledByFireAndExpires()
    {
        Load("Level");
        Place(20);
        // Thrown from x 20, the knife costs 6 health and is removed on the hit.
        Run(1, "k");
        Run(100);
        Assert.Equal(94, Enemy.health);
        Assert.Null(Find("Kunai(Clone)"));
        Place(10);
        // Thrown from x 10, it costs 12 more (94 to 82), which is double the plain hit.
        Run(1, "k");
        Run(100);
        Assert.Equal(82, Enemy.health);
        // Thrown left, the knife still exists 480 frames later and is gone within 40 more.
        Run(1, "a");
        Run(1, "k");
        Run(480);
        Assert.NotNull(Find("Kunai(Clone)"));
        Run(40);
        Assert.Null(Find("Kunai(Clone)"));
    }

    [Fact]
    public void Job6_EnemyFindsClosesAndStrikesOnEitherSide()
    {
        // The first case faces right at x 24 and the second faces left at x 32. In both, the enemy
        // comes within 1 unit and hits for 10, and the bar shows 90/100 = 0.9.
        foreach (var (turn, at) in new[] { ("d", 24f), ("a", 32f) })
        {
            Load("Level");
            Run(1, turn);
            Place(at);
            RunUntil(() => Player.health < 100);
            Assert.Equal(90, Player.health);
            Assert.Equal(0.9f, BarSize, 3);
            Assert.InRange(Find("Enemy").transform.position.x - at, -1, 1);
        }
    }

    [Fact]
    public void Job7_DefendingHalvesDamageAndThePlayerDiesAtZero()
    {
        Load("Level");
        Place(24);
        // Holding l while hit costs 5 instead of 10.
        RunUntil(() => Player.health < 100, "l");
        Assert.Equal(95, Player.health);
        // At 5 health the next defended hit reaches 0, and the Player object is removed.
        Player.health = 5;
        RunUntil(() => Find("Player") == null, "l");
        Assert.Null(Find("Player"));
    }

    [Theory]
    [InlineData(35, true)]
    [InlineData(0, false)]
    public void Job8_EnemyDiesAndDropsOnRollsUnderATenth(int seed, bool drops)
    {
        Load("Level");
        // The seed makes the drop roll repeatable: seed 35 drops and seed 0 does not, but only for
        // this exact order of calls after InitState.
        Random.InitState(seed);
        // At 10 health, one sword hit of 10 kills the enemy.
        Enemy.health = 10;
        Place(26);
        // This is read before the kill, because the enemy object is gone afterwards.
        Vector3 at = Find("Enemy").transform.position;
        Run(1, "j");
        Assert.Null(Find("Enemy"));
        // Both items appear together or neither does, and each lands at the enemy's x to one
        // decimal.
        foreach (var drop in new[] { "KunaiItem(Clone)", "HealthPotion(Clone)" })
        {
            var item = Find(drop);
            Assert.Equal(drops, item != null);
            if (drops)
                Assert.Equal(at.x, item.transform.position.x, 1);
        }
    }

    [Fact]
    public void Job9_PickupsAreTakenAndKnivesStopAtTen()
    {
        Load("Level");
        Run(90, "d");
        Assert.True(Find("Sword").activeSelf);
        Assert.Null(Find("SwordItem"));
        Assert.Null(Find("Power"));
        // Icons 1 to 3 become fully opaque, while icon 4 keeps alpha 140/255, about 0.549.
        Assert.Equal(new[] { 1f, 1f, 1f }, new[] { 1, 2, 3 }.Select(i => Alpha("PowerIcon" + i)));
        Assert.Equal(140 / 255f, Alpha("PowerIcon4"), 3);
        // This is 5 starting knives plus 2 knife items, the same two that the second run finds
        // still in the scene.
        Assert.Equal(7, Player.kunai);
        Assert.Null(Find("KunaiItem"));
        Load("Level");
        // At the cap of 10 the walk takes no knife items, so both stay in the scene.
        Player.kunai = 10;
        Run(90, "d");
        Assert.Equal(10, Player.kunai);
        Assert.Equal(2, Engine.objects.Count(o => o.name == "KunaiItem"));
    }

    [Fact]
    public void Job10_PotionHealsTwentyUpToAHundred()
    {
        // 50 heals to 70, while 90 stops at 100 rather than 110; the bar shows health/100.
        foreach (var (before, after) in new[] { (50, 70), (90, 100) })
        {
            Load("Level");
            Player.health = before;
            Place(34.5f);
            Run(20, "d");
            Assert.Equal(after, Player.health);
            Assert.Equal(after / 100f, BarSize, 3);
            Assert.Null(Find("HealthPotion"));
        }
    }

    [Fact]
    public void Job11_SkillRaisesAttackForThreeSeconds()
    {
        Load("Level");
        Place(4.2f);
        Run(1, "1");
        Place(26);
        Run(1, "j");
        // After pressing 1, the sword hit takes 20 instead of 10, and icon 1 is fully opaque.
        Assert.Equal(80, Enemy.health);
        Assert.Equal(1, Alpha("PowerIcon1"));
        // 150 frames later icon 1 is back at 140/255. The next hit, placed 2 units left of
        // wherever the enemy now stands, takes the plain 10.
        Run(150);
        Assert.Equal(140 / 255f, Alpha("PowerIcon1"), 3);
        Place(Find("Enemy").transform.position.x - 2);
        Run(1, "j");
        Assert.Equal(70, Enemy.health);
    }

    [Fact]
    public void Job11_SkillsNeedPowersAndCooldownAndSkillThreeBlocksJumping()
    {
        Load("Level");
        Place(4.2f);
        Run(1, "2");
        Place(26);
        Run(1, "j");
        // Pressing 2 here leaves the hit at the plain 10.
        Assert.Equal(90, Enemy.health);
        Place(7.2f);
        Run(1, "3");
        Run(2, "w");
        // After pressing 3, two frames of w give no upward speed.
        Assert.True(Player.rb.velocity.y <= 0);
        Run(1, "2");
        Place(26);
        Run(1, "j");
        // Pressing 2 now makes the hit take 40, from 90 to 50.
        Assert.Equal(50, Enemy.health);
        Run(100);
        Run(1, "1");
        Run(2, "w");
        // After 100 frames and pressing 1, w lifts the player again.
        Assert.True(Player.rb.velocity.y > 0);
    }

    [Fact]
    public void Job12_HudShowsKnivesEnemyHealthAndDamage()
    {
        Load("Level");
        Assert.Equal("X5", Find("KunaiText").GetComponent<Text>().text);
        Run(1, "k");
        Assert.Equal("X4", Find("KunaiText").GetComponent<Text>().text);
        Place(26);
        Run(1, "j");
        // The enemy bar's width equals the enemy's health, 90 after one hit.
        Assert.Equal(90, Find("EnemyHealthBar").GetComponent<RectTransform>().sizeDelta.x);
        // Clicking Damage with 25 returns 1 and lowers the HUD health from 100 to 75, so the bar
        // size is 75/100.
        Assert.Equal(1, Engine.Click("Damage", 25));
        Assert.Equal(75, Find("HealthBar").GetComponent<HealthBar>().health);
        Assert.Equal(0.75f, BarSize, 3);
    }

    [Fact]
    public void Job13_CameraFollowsThePlayer()
    {
        Load("Level");
        Run(30, "d");
        Run(3, "w");
        Vector3 player = Find("Player").transform.position, camera = Find("Main Camera").transform.position;
        // After walking and jumping, the camera sits exactly at the player's x, 2.5 above its y,
        // and at z -11, on the same frame.
        Assert.Equal((player.x, player.y + 2.5f, -11f), (camera.x, camera.y, camera.z));
    }

    [Fact]
    public void Job14_KnifeAndPotionRockWithinTheirRanges()
    {
        Load("Level");
        var angles = new[] { "KunaiItem", "HealthPotion" }.Select(_ => new System.Collections.Generic.List<double>()).ToArray();
        for (int i = 0; i < 500; i++)
        {
            Run(1);
            foreach (var (item, seen) in new[] { "KunaiItem", "HealthPotion" }.Zip(angles))
            {
                Quaternion q = Find(item).transform.rotation;
                // For a turn θ about z alone, the quaternion is (0, 0, sin θ/2, cos θ/2), so
                // 2·atan2(z, w) returns θ. At 90°, z and w are both about 0.707, atan2 gives 45°,
                // and doubling gives 90.
                seen.Add(System.Math.Round(2 * System.Math.Atan2(q.z, q.w) * Mathf.Rad2Deg));
            }
        }
        // Over 500 frames both ends must be reached: the knife swings 90 ± 20 and the potion 0 ±
        // 20, in whole degrees.
        Assert.Equal((70.0, 110.0), (angles[0].Min(), angles[0].Max()));
        Assert.Equal((-20.0, 20.0), (angles[1].Min(), angles[1].Max()));
    }

    [Fact]
    public void Job15_FinishHidesThePlayerAndShowsThePanel()
    {
        Load("Level");
        Place(48);
        Run(20, "d");
        // Find still returns the inactive Player, so the test reads activeSelf rather than getting
        // null.
        Assert.False(Find("Player").activeSelf);
        Assert.True(Find("FinishPanel").activeSelf);
    }

    [Fact]
    public void Job16_FallingIntoThePitReloadsTheLevel()
    {
        Load("Level");
        Run(1, "k");
        Enemy.health = 50;
        var player = Find("Player");
        // A reload creates a new Player object, and comparing it with the saved one detects that.
        // The throw and the enemy health change made beforehand show what the reload undoes.
        RunUntil(() => Find("Player") != player, "a");
        Assert.Equal(0, Find("Player").transform.position.x);
        // Knives, both health values and the sword item are back at their starting values.
        Assert.Equal((5, 100, 100), (Player.kunai, Player.health, Enemy.health));
        Assert.NotNull(Find("SwordItem"));
    }

    [Fact]
    public void Job17_PointerFollowsTheMouseOnThePlaneZeroIsOn()
    {
        Load("Menu");
        Input.mousePosition = new Vector3(700, 450);
        Run(1);
        Vector3 pointer = Find("Pointer").transform.position;
        // For this screen point the pointer lands at (5, 2.5, 0), rounded to 3 decimals.
        Assert.Equal((5.0, 2.5, 0.0), (System.Math.Round(pointer.x, 3), System.Math.Round(pointer.y, 3), pointer.z));
    }

    [Fact]
    public void Job18_MainMenuSwitchesCanvasesSetsVolumeLoadsAndQuits()
    {
        Load("Menu");
        // Each click toggles which of the two canvases is active.
        Engine.Click("SwitchCanvas", null);
        Assert.Equal((false, true), (Find("CanvasMenu").activeSelf, Find("CanvasOption").activeSelf));
        Engine.Click("SwitchCanvas", null);
        Assert.Equal((true, false), (Find("CanvasMenu").activeSelf, Find("CanvasOption").activeSelf));
        Find("SliderMusic").GetComponent<Slider>().value = 0.3f;
        // The click copies the slider's value into the music source's volume.
        Engine.Click("SliderVolume", null);
        Assert.Equal(0.3f, Find("Music").GetComponent<AudioSource>().volume);
        Engine.Click("SceneQuit", null);
        Assert.True(Engine.quit);
        // Engine's state is static, so the quit flag is cleared before it can leak into later
        // tests.
        Engine.quit = false;
        Engine.Click("SceneLoad", "Level");
        // The Player exists right after the click, without another frame being stepped.
        Assert.NotNull(Find("Player"));
    }

    [Fact]
    public void Job19_DropDownMenuOpensShutsAndLoadsAScene()
    {
        Load("Level");
        Assert.False(Find("PanelMenu").activeSelf);
        // Each click flips the panel, which is hidden at load.
        Engine.Click("SetStatusPanelMenu", null);
        Assert.True(Find("PanelMenu").activeSelf);
        Engine.Click("SetStatusPanelMenu", null);
        Assert.False(Find("PanelMenu").activeSelf);
        Engine.Click("SceneLoad", "Menu");
        Assert.NotNull(Find("CanvasMenu"));
    }
}
