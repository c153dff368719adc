/*
 * Holds state shared between Game and Ball as static fields, mostly flags that one script sets and
 * the other consumes in Update. Also provides parsing, formatting and colour helpers, plus the
 * rewarded-video flow.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;

public static class Global
{
    public static int     Level;
    public static int     Score;
    public static int     BestScore;
    public static int     AmountOfSteps;
    public static float NextStepPositionZ;
    public static float TimerLoadingBar;
    public static bool MustGenerateNewLevel;
    public static bool MustResetLevel;
    public static bool    RateUsPopup;
    public static bool      GameOver;



    
	/// <summary>
	/// Parsing with the invariant culture keeps '.' as the decimal separator whatever the device
	/// locale.
	/// </summary>
	public static double StringToDouble (string s){ return Double.Parse (s, CultureInfo.InvariantCulture); }
	public static float  StringToFloat  (string s){ return Single.Parse (s, CultureInfo.InvariantCulture); }
    /// <summary>
    /// Formats with up to three decimals and turns any comma into a dot.
    /// </summary>
    public static string  DoubleToString(double f){ return String.Format("{0:0.###}", f).Replace(',', '.'); }
	public static string LongToString(long num)
	{		
		// Keeps only the three leading digits. For 1234567 the log is about 6.09, so l is 10^4 and
		// num becomes 1230000, shown as 1.23M. Below 100, l is 1.
		long l = (long) Math.Pow(10, (int) Math.Max(0, Math.Log10(num) - 2));
		num = (num / l) * l;
		
		if (num >= 1000000000)
			return (num / 1000000000D).ToString("0.##") + "B";
		
		if (num >= 1000000)
			return (num / 1000000D).ToString("0.##") + "M";
		
		if (num >= 1000)
			return (num / 1000D).ToString("0.##") + "K";
		
		return num.ToString("#,0");
	}
    public static string DateTimeToString(DateTime DateTime){ return DateTime.ToString("MM/dd/yyyy HH:mm:ss.fff", CultureInfo.InvariantCulture); }
    public static DateTime StringToDateTime(string String){ return DateTime.ParseExact(String, "MM/dd/yyyy HH:mm:ss.fff", CultureInfo.InvariantCulture); }
	/// <summary>
	/// Takes channel values from 0 to 255 and scales them to Unity's 0-1 range.
	/// </summary>
	public static Color Color(float R, float G, float B){ return new Color(R/255, G/255, B/255); }
	public static Color Color(float R, float G, float B, float A){ return new Color(R/255, G/255, B/255, A/255); }

    public static void ShowRewardedVideo()
    {
        try
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            Advertisement.Show("rewardedVideo", options);
        }
        catch
        {
        }
    }
    public static void HandleShowResult(ShowResult result)
    {
        // Only a finished video sets the reset flags; skipped or failed views just log.
        if (result == ShowResult.Finished)
        {
            Debug.Log("Video completed - Offer a reward to the player");
            Global.GameOver = false;
            Global.MustResetLevel = true;
        }
        else if (result == ShowResult.Skipped)
        {
            Debug.LogWarning("Video was skipped - Do NOT reward the player");
        }
        else if (result == ShowResult.Failed)
        {
            Debug.LogError("Video failed to show");
        }
    }
}
