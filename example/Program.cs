// The start: plays the part of Unity's player. It builds what the game's scene would hold, then reads
// commands from standard input, one a line, and prints the screen as text after each.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>What the scene holds, with its inspector fields set, and the host's frames and finger.</summary>
public class Scene
{
    public GameController game;
    public LevelManager level;
    public PlayerController player;
    public AdManager ads;

    /// <summary>
    /// Objects start inactive, so AddComponent does not yet send Awake (Engine.Awake needs the
    /// object active); this leaves time to fill the inspector fields first.
    /// </summary>
    static GameObject Hidden()
    {
        GameObject o = new GameObject();
        o.SetActive(false);
        return o;
    }

    /// <summary>Every field is set before any object is activated, since LevelManager.Awake reads its prefab.</summary>
    public static Scene Load()
    {
        Engine.NewWorld();
        Scene s = new Scene();
        // The four script holders stay inactive until the loop below activates them together,
        // after every field is set.
        GameObject[] objects = { Hidden(), Hidden(), Hidden(), Hidden() };
        s.game = objects[0].AddComponent<GameController>();
        // The start panel is the only panel created active, so it alone shows at launch.
        s.game.startPanel = new GameObject();
        s.game.successPanel = Hidden();
        s.game.failPanel = Hidden();
        s.game.scorePanel = Hidden();
        s.game.targetText = s.game.scorePanel.AddComponent<Text>();
        s.game.collectedText = s.game.scorePanel.AddComponent<Text>();
        s.game.progressBarImage = s.game.scorePanel.AddComponent<Image>();
        s.game.levelText = s.game.startPanel.AddComponent<Text>();

        // The prefab's object is never activated. Its Ball therefore gets no Awake or Update, and
        // FindObjectsOfType does not count it among the balls.
        GameObject ball = Hidden();
        // At scale 0.2 the ball's unit box becomes 0.2 wide. With the basket's box of 1, two boxes
        // overlap on an axis when their centres are less than (0.2 + 1) / 2 = 0.6 apart.
        ball.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        ball.AddComponent<Rigidbody>();
        ball.AddComponent<Collider>();
        s.level = objects[1].AddComponent<LevelManager>();
        s.level.ballPrefab = ball.AddComponent<Ball>();

        // The basket's trigger covers x 0.5 - 1.75 - 0.5 to 3 - 1.75 + 0.5, the balls' range.
        objects[2].tag = "score";
        objects[2].AddComponent<Collider>().center = new Vector3(-1.75f, 0, 0);
        s.player = objects[2].AddComponent<PlayerController>();
        // Ten hidden objects, indexed 0 to 9.
        s.player.fakeChilList = Enumerable.Range(0, 10).Select(i => Hidden()).ToList();

        s.ads = objects[3].AddComponent<AdManager>();
        foreach (GameObject o in objects)
        {
            o.SetActive(true);
        }
        // One frame runs every script's Start, so the first Describe shows the state after launch.
        s.Frames(1);
        return s;
    }

    public void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame(1 / 60f);
        }
    }

    /// <summary>
    /// Rounds to whole frames at 60 a second: 4.9 s gives 294 frames and 0.2 s gives 12. Anything
    /// under 1/120 s, or negative, runs no frame.
    /// </summary>
    public void Wait(float seconds) => Frames((int)Math.Round(seconds * 60));

    /// <summary>A finger pressed on the screen, moved dx pixels sideways over ten frames, and lifted.</summary>
    public void Drag(float dx)
    {
        // The press lands at the screen's centre, (540, 960) on the 1080 by 1920 screen.
        Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        Input.held = true;
        // On this first held frame heldLastFrame is still false, so GetMouseButtonDown is true for
        // this frame only.
        Frames(1);
        for (int i = 0; i < 10; i++)
        {
            // The finger moves a tenth of dx each frame, for example 30 pixels a frame for drag
            // 300.
            Input.mousePosition += new Vector3(dx / 10, 0, 0);
            Frames(1);
        }
        Input.held = false;
        // The release frame sets heldLastFrame back to false, so the next Drag registers a new
        // press.
        Frames(1);
    }

    /// <summary>A button is pressed only while its panel shows.</summary>
    public void Press(GameObject panel, Action click)
    {
        if (panel.activeSelf)
        {
            click();
        }
        else
        {
            Console.WriteLine("That button is not on screen.");
        }
    }

    public string Describe()
    {
        // Lists the shown panels in a fixed order, for example "[start]" at launch.
        string panels = string.Join(", ", new[] { ("start", game.startPanel), ("success", game.successPanel), ("fail", game.failPanel), ("score", game.scorePanel) }
            .Where(p => p.Item2.activeSelf).Select(p => p.Item1));
        Ball[] balls = UnityEngine.Object.FindObjectsOfType<Ball>();
        // "Nearest" means the smallest z. With no balls the suffix is empty.
        string nearest = balls.Length == 0 ? "" : balls.Select(b => b.transform.position).OrderBy(p => p.z)
            .Select(p => string.Format(CultureInfo.InvariantCulture, ", the nearest at x {0:0.00} z {1:0.00}", p.x, p.z)).First();
        // The fill is printed as a percentage, so 0.25 shows as "25%".
        return string.Format(CultureInfo.InvariantCulture, "[{0}] {1} | collected {2} of {3} | progress {4:0%} | basket x {5:0.00} | {6} balls left{7}",
            panels, game.levelText.text, game.collectedText.text, game.targetText.text, game.progressBarImage.fillAmount, player.transform.position.x, balls.Length, nearest);
    }
}

public static class Program
{
    public static void Main()
    {
        Scene s = Scene.Load();
        Console.WriteLine(s.Describe());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            float number = 0;
            bool hasNumber = words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number);
            // A line is dispatched only if it has one word, or two words where the second parses
            // as an invariant-culture number. Anything else maps to "" and reaches default. Note
            // that "start 5" still presses start, because only drag and wait use the number.
            switch (words.Length == 1 || hasNumber ? words[0] : "")
            {
                case "start": s.Press(s.game.startPanel, s.game.startGameClicked); break;
                case "next": s.Press(s.game.successPanel, s.game.playNextLevelClicked); break;
                case "same": s.Press(s.game.failPanel, s.game.playSameLevelClicked); break;
                // The reward video is not tied to a panel, so it can be asked for at any time.
                case "reward": s.ads.showIncentivizedAd(); break;
                case "drag" when hasNumber: s.Drag(number); break;
                case "wait" when hasNumber: s.Wait(number); break;
                // continue skips the Describe below, so a bad line prints only the usage text.
                default: Console.WriteLine("Commands: start | next | same | reward | drag DX | wait S"); continue;
            }
            Console.WriteLine(s.Describe());
        }
    }
}
