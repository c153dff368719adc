// Does the Unity editor's part: lays out the scene that the scripts expect, feeds the mouse from
// standard input ("FRAMES [MOUSE_X]" or "click") and runs the engine stand-in's frames.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The invariant culture makes float.Parse read "150.5" with a dot and makes every ToString("0.00")
// below print a dot, whatever the machine's settings are.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
Game Game = Scene.Build();
string Line;
// The loop reads until standard input ends. Each non-blank line produces exactly two output lines:
// the state line and the traps line.
while ((Line = Console.ReadLine()) != null)
{
    // Runs of spaces collapse, so "  20   150 " reads as "20 150". A line of only spaces has no
    // words and is skipped without printing.
    string[] Words = Line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (Words.Length == 0)
    {
        continue;
    }
    // "click" fires the game-over panel's button listeners directly and runs no frame. Anything
    // the listeners defer to a later Update shows only after the next frame command.
    if (Words[0] == "click")
    {
        Scene.Panel(Game).GetComponent<Button>().onClick.Invoke();
    }
    else
    {
        // A second word means the button is held at that x. For example, "20 150" holds at x 150
        // for 20 frames, and "20" alone releases the mouse for 20 frames. Mouse y and z are always
        // 0.
        Input.ButtonHeld = Words.Length > 1;
        Input.mousePosition = new Vector3(Input.ButtonHeld ? float.Parse(Words[1]) : 0, 0, 0);
        // A first word that is not an integer makes int.Parse throw, which ends the program. A
        // count of 0 runs no frame but still prints the state.
        for (int i = 0; i < int.Parse(Words[0]); i++)
        {
            Engine.Frame();
        }
    }
    Transform Ball = Game.GameObjectBall.transform;
    Color Background = Game.GetComponent<Camera>().backgroundColor;
    // The panel reads "hidden" only while its local x is exactly 1000, where Scene.Build parks it.
    // Colour channels are floats from 0 to 1, scaled to 0 to 255 and rounded.
    Console.WriteLine("level " + Game.GameObjectLevel.GetComponent<Text>().text + " next " + Game.GameObjectLevelNext.GetComponent<Text>().text
        + " score " + Game.GameObjectScore.GetComponent<Text>().text + " slider " + Game.GameObjectSlider.GetComponent<Slider>().value.ToString("0.00")
        + " ball x " + Ball.position.x.ToString("0.00") + " z " + Ball.position.z.ToString("0.00")
        + " panel " + (Scene.Panel(Game).transform.localPosition.x == 1000 ? "hidden" : "shown")
        + " bar " + Game.GameObjectLoadingBar.GetComponent<Image>().fillAmount.ToString("0.00")
        + " background " + Math.Round(Background.r * 255) + "," + Math.Round(Background.g * 255) + "," + Math.Round(Background.b * 255));
    // Only spawned copies named "Trap(Clone)" are listed, so the template "Trap" never appears. A
    // copy stays listed until its far face (z plus half its depth) falls behind the ball. The
    // copies are listed near to far. The x span is centre ± half width, so a trap at x 0.5 with
    // width 0.5 prints "0.25..0.75".
    Console.WriteLine("traps" + string.Concat(Resources.FindObjectsOfTypeAll<GameObject>()
        .Select(o => o.transform).Where(t => t.gameObject.name == "Trap(Clone)" && t.position.z + t.localScale.z / 2 > Ball.position.z)
        .OrderBy(t => t.position.z)
        .Select(t => " | x " + (t.position.x - t.localScale.x / 2).ToString("0.00") + ".." + (t.position.x + t.localScale.x / 2).ToString("0.00") + " z " + t.position.z)));
}

public static class Scene
{
    /// <summary>
    /// Builds the scene afresh, as the editor would load it, and returns the camera's Game.
    /// </summary>
    public static Game Build()
    {
        // FindObjectsOfTypeAll returns an array snapshot, so destroying objects inside the loop
        // does not disturb the iteration. Repeated Build calls, as the tests make, start from an
        // empty world.
        foreach (GameObject Left in Resources.FindObjectsOfTypeAll<GameObject>())
        {
            UnityEngine.Object.DestroyImmediate(Left, true);
        }
        // The ad IDs are set right after AddComponent, before any frame runs the AdManager's Awake
        // or Start.
        AdManager AdManager = new GameObject("AdManager").AddComponent<AdManager>();
        AdManager.BannerId = "banner-placeholder";
        AdManager.InterstitialId = "interstitial-placeholder";
        GameObject MainCamera = new GameObject("Main Camera");
        MainCamera.AddComponent<Camera>();
        MainCamera.AddComponent<AspectRatio>();
        Game Game = MainCamera.AddComponent<Game>();
        Game.Speed = 0.001F;
        // The ball is parented to the camera, so its world position is the camera's position plus
        // (0, -0.65, 2), and it moves forward with the camera.
        Game.GameObjectBall = Solid("Ball", new Vector3(0, -0.65F, 2), new Vector3(0.3F, 0.3F, 0.3F));
        Game.GameObjectBall.transform.parent = MainCamera.transform;
        Game.GameObjectBall.AddComponent<TrailRenderer>();
        // The game-over panel is reachable only through this Ball field, which Panel reads back.
        Game.GameObjectBall.AddComponent<Ball>().GameObjectPanelGameOver = Interface<Button>("PanelGameOver");
        // Local x 1000 is where the panel sits while hidden.
        Panel(Game).transform.localPosition = new Vector3(1000, 0, 0);
        Game.GameObjectRoad = Solid("Road", Vector3.zero, new Vector3(1.5F, 0, 250));
        // The trap template is placed at x 100, well off the 1.5-wide road, away from the ball.
        Game.GameObjectTrap = Solid("Trap", new Vector3(100, 0, 0), new Vector3(1, 1, 1));
        Game.GameObjectFinish = Solid("Finish", Vector3.zero, new Vector3(1.5F, 2, 0.2F));
        Game.GameObjectLevel = Interface<Text>("TextLevel");
        Game.GameObjectLevelNext = Interface<Text>("TextLevelNext");
        Game.GameObjectScore = Interface<Text>("TextScore");
        Game.GameObjectSlider = Interface<Slider>("Slider");
        Game.GameObjectSliderBackground = Interface<Image>("SliderBackground");
        Game.GameObjectSliderFill = Interface<Image>("SliderFill");
        Game.GameObjectBackgroundLevel = Interface<RawImage>("BackgroundLevel");
        Game.GameObjectBackgroundLevelNext = Interface<RawImage>("BackgroundLevelNext");
        Game.GameObjectLoadingBar = Interface<Image>("LoadingBar");
        return Game;
    }
    public static GameObject Panel(Game Game) { return Game.GameObjectBall.GetComponent<Ball>().GameObjectPanelGameOver; }
    /// <summary>
    /// The Renderer matters beyond drawing, because the stub engine's collision pass only considers
    /// objects that have one.
    /// </summary>
    static GameObject Solid(string Name, Vector3 Position, Vector3 Scale)
    {
        GameObject Object = new GameObject(Name);
        Object.transform.localPosition = Position;
        Object.transform.localScale = Scale;
        Object.AddComponent<Renderer>();
        return Object;
    }
    /// <summary>
    /// Adding a RectTransform replaces the plain Transform the GameObject constructor created, so T
    /// sits beside a single transform.
    /// </summary>
    static GameObject Interface<T>(string Name) where T : Component, new()
    {
        GameObject Object = new GameObject(Name);
        Object.AddComponent<RectTransform>();
        Object.AddComponent<T>();
        return Object;
    }
}
