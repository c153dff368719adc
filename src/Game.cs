/*
 * Runs the core loop on the object that travels down the track. Update reacts to Global flags by
 * building or rebuilding a level, then saves the level number. It also drains the game-over bar,
 * times interstitials, steers sideways from mouse drags and awards score as steps are passed.
 * FixedUpdate pushes the object forward at a speed that depends on the level. CreateNewLevel
 * clears old traps, optionally recolours the scene and lays out one step every 6 units, then the
 * finish. Level, Score, AmountOfSteps and NextStepPositionZ are shared with Ball through Global.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class Game : MonoBehaviour
{
    public float     Speed;
    public GameObject GameObjectRoad;
    public GameObject GameObjectTrap;
    public GameObject GameObjectFinish;
    public GameObject GameObjectLevel;
    public GameObject GameObjectLevelNext;
    public GameObject GameObjectBackgroundLevel;
    public GameObject GameObjectBackgroundLevelNext;
    public GameObject GameObjectScore;
    public GameObject GameObjectSlider;
    public GameObject GameObjectSliderBackground;
    public GameObject GameObjectSliderFill;
    public GameObject GameObjectBall;
    public GameObject GameObjectLoadingBar;
              Image ImageLoadingBar;
              Image ImageSliderBackground;
              Image ImageSliderFill;
            RawImage RawImageBackgroundLevel;
            RawImage RawImageBackgroundLevelNext;
             Camera Camera;
           Renderer RendererRoad;
           Renderer RendererTrap;
           Renderer RendererBall;
      TrailRenderer TrailRendererBall;
             Slider Slider;
               Text TextLevel;
               Text TextLevelNext;
               Text TextScore;
               /// <summary>
               /// Mouse state from the previous frame, used to detect the frame a press begins.
               /// </summary>
               bool LastMouseButtonDown;
            /// <summary>
            /// Screen point where the current drag began; the horizontal offset is measured from
            /// here, not from the previous frame.
            /// </summary>
            Vector2 StartPosition;
                /// <summary>
                /// Index of the previous palette, excluded from the next pick so two consecutive
                /// levels never share colours.
                /// </summary>
                int LastColorSet;
                /// <summary>
                /// Index of the previous step pattern, excluded the same way so two consecutive
                /// steps never share a pattern.
                /// </summary>
                int LastStepType;
              float TimerInterstitial;

    void Start()
    {
        Global.Level = 1;
        // Level 1 with the generate flag set makes the first Update build and save level 1.
        Global.MustGenerateNewLevel = true;
        LastColorSet = 0;
        // Starting at 50 makes the first interstitial attempt come about 10 seconds in, then one
        // every 60 seconds.
        TimerInterstitial = 50;
        ImageLoadingBar = GameObjectLoadingBar.GetComponent<Image>();
        RawImageBackgroundLevel = GameObjectBackgroundLevel.GetComponent<RawImage>();
        RawImageBackgroundLevelNext = GameObjectBackgroundLevelNext.GetComponent<RawImage>();
        RendererRoad = GameObjectRoad.GetComponent<Renderer>();
        RendererTrap = GameObjectTrap.GetComponent<Renderer>();
        RendererBall = GameObjectBall.GetComponent<Renderer>();
        TrailRendererBall = GameObjectBall.GetComponent<TrailRenderer>();
        TextLevel = GameObjectLevel.GetComponent<Text>();
        TextLevelNext = GameObjectLevelNext.GetComponent<Text>();
        TextScore = GameObjectScore.GetComponent<Text>();
        Slider = GameObjectSlider.GetComponent<Slider>();
        ImageSliderBackground = GameObjectSliderBackground.GetComponent<Image>();
        ImageSliderFill = GameObjectSliderFill.GetComponent<Image>();
        try
        {
            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
        }
        catch
        {
        }
        try
        {
            AdManager.Instance.ShowBanner();
        }
        catch (Exception)
        {
        }
        Camera = GetComponent<Camera>();
    }
    void Update()
    {
        // Refreshed every frame before any build, so CreateNewLevel always sees 5 + Level steps
        // for the current level.
        Global.AmountOfSteps = GetAmountOfSteps();
        if (Global.MustGenerateNewLevel == true)
        {
            CreateNewLevel(false);
            // Overwrites save.txt with a single line such as level:1 each time a new level is
            // generated, including the first one at start.
            FileStream file = File.Open(Application.persistentDataPath + "/save.txt", FileMode.Create);
            StreamWriter sw = new StreamWriter(file);
            sw.WriteLine("level:" + Global.Level.ToString());
            sw.Close();
            file.Close();
            Global.MustGenerateNewLevel = false;
        }
        // A reset rebuilds the same number of steps with fresh random shapes but keeps the current
        // colours.
        if (Global.MustResetLevel == true)
        {
            CreateNewLevel(true);
            Global.MustResetLevel = false;
        }
        if (Global.GameOver == true)
        {
            // The bar starts at 1 when Ball opens the panel and empties in about five seconds; the
            // clamp keeps the fill from going negative.
            Global.TimerLoadingBar -= Time.deltaTime / 5;
            if (Global.TimerLoadingBar < 0)
            {
                Global.TimerLoadingBar = 0;
            }
            ImageLoadingBar.fillAmount = Global.TimerLoadingBar;
        }
        // The timer wraps every 60 seconds, showing an interstitial each time.
        TimerInterstitial += Time.deltaTime;
        if (TimerInterstitial > 60)
        {
            try
            {
                AdManager.Instance.ShowInterstitial();
            }
            catch (Exception)
            {
            }
            // Reset whether or not the ad showed, so a failed attempt waits another full minute
            // instead of retrying every frame.
            TimerInterstitial = 0;
        }
        if (Global.GameOver == false && Input.GetMouseButton(0) == true && LastMouseButtonDown == false)
        {
            // Recorded only on the frame the press begins, so the drag origin stays fixed while
            // the button is held.
            StartPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        }
        if (Global.GameOver == false && Input.GetMouseButton(0) == true)
        {
            Vector2 CurrentPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            // The offset is the whole drag since the press times Speed, added again every held
            // frame, so holding the pointer away keeps the object moving. For example, a 10-pixel
            // drag with Speed 0.001 moves it 0.01 per frame.
            float x = -(StartPosition.x - CurrentPosition.x) * Speed;
            transform.position = new Vector3(transform.position.x + x, transform.position.y, transform.position.z);
            // Clamped to ±0.68 so the object stays within the track, whose traps span x -0.75 to
            // 0.75.
            if (transform.position.x > 0.68F)
            {
                transform.position = new Vector3(0.68F, transform.position.y, transform.position.z);
            }
            if (transform.position.x < -0.68F)
            {
                transform.position = new Vector3(-0.68F, transform.position.y, transform.position.z);
            }
        }
        // Stored after both checks above so the next frame can tell a fresh press from a held one.
        LastMouseButtonDown = Input.GetMouseButton(0);
        TextLevel.text = Global.Level.ToString();
        TextLevelNext.text = (Global.Level + 1).ToString();
        TextScore.text = Global.Score.ToString();
        // The road follows the object, kept 115 units ahead of it along z.
        GameObjectRoad.transform.localPosition = new Vector3(0, 0.2F, 115 + transform.localPosition.z);
        // Step k sits at z 2 + 6k. Once the object is within 1.5 units of the next step, Level
        // points are added and the target moves 6 units on. At level 3, for example, each step
        // passed gives 3 points.
        if ((transform.localPosition.z + 1.5F) >= Global.NextStepPositionZ)
        {
            Global.Score += Global.Level;
            Global.NextStepPositionZ += 6;
        }
        // Progress is z divided by the track length; at level 1 the six steps span 36 units, so z
        // 18 shows half.
        Slider.value = transform.localPosition.z / (Global.AmountOfSteps * 6);
    }
    void FixedUpdate()
    {
        // Speed grows 0.002 per level from 0.05 and reaches the 0.1 cap at level 25; level 10, for
        // example, gives 0.07 per physics step.
        float ForwardSpeed = 0.05F + Global.Level * 0.002F;
        if (ForwardSpeed > 0.1F)
        {
            ForwardSpeed = 0.1F;
        }
        if (Global.GameOver == false)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z + ForwardSpeed);
        }
    }
    public void CreateNewLevel(bool MustReset)
    {
        // Finds every spawned trap by its clone name, active or not, and destroys it before new
        // steps are placed.
        foreach (GameObject go in Resources.FindObjectsOfTypeAll<GameObject>().Where(obj => obj.name == "Trap(Clone)"))
        {
            DestroyImmediate(go, true);
        }
        if (MustReset == false)
        {
            GenerateNewColors();
        }
        // At level 1 this places 6 steps at z 2, 8, …, 32 and then the finish at z 38.
        for (int i = 0; i < Global.AmountOfSteps; i++)
        {
            GenerateNewStep(2 + i * 6);
        }
        GameObjectFinish.transform.localPosition = new Vector3(0, 1.2F, 2 + Global.AmountOfSteps * 6);
        // Scoring restarts at the first step, and the object goes back to z -10, 12 units before
        // that step.
        Global.NextStepPositionZ = 2;
        transform.localPosition = new Vector3(0, 1, -10);
    }
    void GenerateNewStep (float PositionZ)
    {
        // Builds the list 0 to 3 and removes the previous type, so the pick is uniform among the
        // other three. LastStepType starts at its default 0, so the very first step is never type
        // 0.
        List<int> StepTypeList = new List<int>();
        for (int i = 0; i < 4; i++)
        {
            StepTypeList.Add(i);
        }
        StepTypeList.RemoveAt(LastStepType);
        int StepType = StepTypeList[UnityEngine.Random.Range(0, StepTypeList.Count)];
        float Height = UnityEngine.Random.Range(0.10F, 0.50F);
        float Length = UnityEngine.Random.Range(1F, 4F);
        if (StepType == 0)
        {
            // Types 0 and 1 put one block against the right or left edge. Its width grows 0.005
            // per level up to 1.25 at level 50, leaving a gap on the other side that shrinks from
            // about 0.5 to 0.25.
            float Width = 1F + Global.Level * 0.005F; if (Width > 1.25F) { Width = 1.25F; }
            InstantiateTrap(new Vector3(-((Width / 2) - 0.75F), Height / 2 + 0.2F, PositionZ), new Vector3(Width, Height, Length), true );
        }
        else if (StepType == 1)
        {
            float Width = 1F + Global.Level * 0.005F; if (Width > 1.25F) { Width = 1.25F; }
            InstantiateTrap(new Vector3(Width / 2 - 0.75F, Height / 2 + 0.2F, PositionZ), new Vector3(Width, Height, Length), true );
        }
        else if (StepType == 2)
        {
            // Type 2 leaves a central gap that shrinks from 0.5 by 0.005 per level to 0.25, with
            // equal blocks on both sides. At level 10, for example, the gap is 0.45 and each block
            // is 0.525 wide.
            float Space = 0.5F - Global.Level * 0.005F; if (Space < 0.25F) { Space = 0.25F; }
            float Width = (1.5F - Space) / 2;
            InstantiateTrap(new Vector3(-((Width / 2) - 0.75F), Height / 2 + 0.2F, PositionZ), new Vector3(Width, Height, Length), true );
            InstantiateTrap(new Vector3(Width / 2 - 0.75F, Height / 2 + 0.2F, PositionZ), new Vector3(Width, Height, Length), true );
        }
        else if (StepType == 3)
        {
            // Type 3 is one centred block, 0.75 wide plus 0.005 per level up to 1, leaving a lane
            // on each side.
            float Width = 0.75F + Global.Level * 0.005F; if (Width > 1F) { Width = 1F; }
            InstantiateTrap(new Vector3(0, Height / 2 + 0.2F, PositionZ), new Vector3(Width, Height, Length), true );
        }
        LastStepType = StepType;
    }
    void InstantiateTrap (Vector3 Position, Vector3 Scale, bool Condition)
    {
        if (Condition == true)
        {
            GameObject GameObjectTrapInstantiate = Instantiate(GameObjectTrap, Position, Quaternion.Euler(Vector3.zero));
            GameObjectTrapInstantiate.transform.localScale = Scale;
        }
    }
    void GenerateNewColors ()
    {
        List<int> ColorSetList = new List<int>();
        for (int i = 0; i < 5; i++)
        {
            ColorSetList.Add(i);
        }
        // Same exclusion as for steps; LastColorSet is 0 after Start, so the first palette is
        // never set 0.
        ColorSetList.RemoveAt(LastColorSet);
        int ColorSet = ColorSetList[UnityEngine.Random.Range(0, ColorSetList.Count)];
        Color colorRoad = Color.white;
        Color colorTrap = Color.white;
        Color colorBall = Color.white;
        Color colorBackground = Color.white;
        Color colorText = Color.white;
        Color colorTextScore = Color.white;
        Color colorSliderFill = Color.white;
        if (ColorSet == 0)
        {
            colorRoad = Global.Color(0, 0, 0);
            colorTrap = Global.Color(200, 0, 0);
            colorBall = Global.Color(20, 255, 0);
            colorBackground = Global.Color(38, 0, 46);
            colorText = Global.Color(255, 255, 255);
            colorTextScore = Global.Color(255, 255, 255);
            colorSliderFill = Global.Color(125, 125, 125);
        }
        else if (ColorSet == 1)
        {
            colorRoad = Global.Color(60, 150, 55);
            colorTrap = Global.Color(25, 25, 25);
            colorBall = Global.Color(255, 0, 0);
            colorBackground = Global.Color(255, 215, 140);
            colorText = Global.Color(255, 255, 255);
            colorTextScore = Global.Color(0, 0, 0);
            colorSliderFill = Global.Color(60, 150, 55);
        }
        else if (ColorSet == 2)
        {
            colorRoad = Global.Color(0, 131, 204);
            colorTrap = Global.Color(210, 87, 0);
            colorBall = Global.Color(255, 125, 0);
            colorBackground = Global.Color(0, 39, 96);
            colorText = Global.Color(255, 255, 255);
            colorTextScore = Global.Color(255, 255, 255);
            colorSliderFill = Global.Color(0, 131, 204);
        }
        else if (ColorSet == 3)
        {
            colorRoad = Global.Color(35, 135, 28);
            colorTrap = Global.Color(0, 150, 255);
            colorBall = Global.Color(255, 255, 0);
            colorBackground = Global.Color(35, 35, 35);
            colorText = Global.Color(255, 255, 255);
            colorTextScore = Global.Color(255, 255, 255);
            colorSliderFill = Global.Color(35, 135, 28);
        }
        else if (ColorSet == 4)
        {
            colorRoad = Global.Color(150, 150, 150);
            colorTrap = Global.Color(40, 40, 40);
            colorBall = Global.Color(255, 255, 255);
            colorBackground = Global.Color(35, 35, 35);
            colorText = Global.Color(0, 0, 0);
            colorTextScore = Global.Color(255, 255, 255);
            colorSliderFill = Global.Color(195, 195, 195);
        }
        RendererRoad.material.SetColor("_Color", colorRoad);
        RendererTrap.material.SetColor("_Color", colorTrap);
        RendererBall.material.SetColor("_Color", colorBall);
        // The trail uses the ball colour at alpha 60/255 through its _TintColor property.
        TrailRendererBall.material.SetColor("_TintColor", new Color(colorBall.r, colorBall.g, colorBall.b, 60F / 255));
        RawImageBackgroundLevel.color = colorSliderFill;
        RawImageBackgroundLevelNext.color = colorSliderFill;
        Camera.backgroundColor = colorBackground;
        TextLevel.color = colorText;
        TextLevelNext.color = colorText;
        TextScore.color = colorTextScore;
        ImageSliderFill.color = colorSliderFill;
        // The slider background is the fill colour at half brightness, so 60,150,55 becomes
        // 30,75,27.5 on the 0-255 scale.
        ImageSliderBackground.color = new Color(colorSliderFill.r / 2, colorSliderFill.g / 2, colorSliderFill.b / 2);
        LastColorSet = ColorSet;
    }
    int GetAmountOfSteps()
    {
        // Level 1 has 6 steps, and each further level adds one.
        return 5 + Global.Level;
    }
}
