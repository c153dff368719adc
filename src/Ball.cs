/*
 * Reacts to the ball's collisions. Touching the object named Finish raises Global.Level and flags
 * a new level for Game to build. Touching a spawned trap opens the game-over panel. Clicking the
 * panel closes it and asks Game to rebuild the current level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Ball : MonoBehaviour
{
    public GameObject GameObjectPanelGameOver;
          RectTransform RectTransformPanelGameOver;
          Button        ButtonPanelGameOver;
    /// <summary>
    /// Counts consecutive restarts that took the plain branch; reaching 2 forces the rewarded-video
    /// branch on the next click.
    /// </summary>
    int GameOverWithoutAds;

    void Start()
    {
        RectTransformPanelGameOver = GameObjectPanelGameOver.GetComponent<RectTransform>();
        ButtonPanelGameOver = GameObjectPanelGameOver.GetComponent<Button>();
        ButtonPanelGameOver.onClick.AddListener(ButtonPanelGameOverOnClick);
        GameOverWithoutAds = 0;
    }
    void Update()
    {

    }
    void OnCollisionEnter (Collision collision)
    {
        List<string> NameList = new List<string>();
        NameList.Add("Finish");
        if (NameList.Contains(collision.gameObject.name))
        {
            Global.Level += 1;
            Global.MustGenerateNewLevel = true;
        }
        else
        {
            NameList = new List<string>();
            NameList.Add("Trap(Clone)");
            if (NameList.Contains(collision.gameObject.name))
            {
                Global.TimerLoadingBar = 1;
                // The panel is shown by moving it to the origin and hidden by moving it to x 1000.
                RectTransformPanelGameOver.localPosition = new Vector3(0, 0, 0);
                Global.GameOver = true;
            }
        }
    }
    void ButtonPanelGameOverOnClick()
    {
        // The video branch is taken while the loading bar still has time left, which Game drains
        // over about five seconds, or after two plain restarts. Only the plain branch clears the
        // score.
        if (Global.TimerLoadingBar > 0 || GameOverWithoutAds >= 2)
        {
            Global.ShowRewardedVideo();
            RectTransformPanelGameOver.localPosition = new Vector3(1000, 0, 0);
            Global.GameOver = false;
            Global.MustResetLevel = true;
            GameOverWithoutAds = 0;
        }
        else
        {
            GameOverWithoutAds += 1;
            Global.GameOver = false;
            Global.Score = 0;
            Global.MustResetLevel = true;
            RectTransformPanelGameOver.localPosition = new Vector3(1000, 0, 0);
        }
    }
}
