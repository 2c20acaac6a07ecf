/*
 * Keeps the shared score and hit counters in Game_Mgr and mirrors the score to a Text. Each
 * scoring method restarts a popup with its own color and message, increments its counter and
 * adjusts the points: headshot +3000, body +1000, neutralize +5000, civilian −6000.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreCount : MonoBehaviour
{
    [SerializeField] private Text score;
    [SerializeField] private Text ScoreAni;

    /// <summary>
    /// Entries 0 to 3 are used by HeadShot, BodyShot, Neutralize and WrongShot in that order. The
    /// amounts in the text match the points each method applies.
    /// </summary>
    private string[] scoreTexts = {"HeadShot +3000",
                                        "BodyShot +1000",
                                        "Neutralize +5000",
                                        "Civilians Killed -6000" };

    public void ResetScore()
    {
        Game_Mgr.Score = 0;
        Game_Mgr.Bodyshot = 0;
        Game_Mgr.Headshot = 0;
        Game_Mgr.Nshot = 0;
        Game_Mgr.civil_shot = 0;
        // Page3.Clear awards a 10000 bonus only while this is still true.
        Game_Mgr.noDamage = true;
        score.text = Game_Mgr.Score.ToString();
    }

    public void HeadShot()
    {
        // Turning the popup off and on again restarts whatever it runs on enable, even if the
        // previous popup is still showing.
        ScoreAni.gameObject.SetActive(false);
        ScoreAni.color = Color.cyan;
        ScoreAni.text = scoreTexts[0];
        ScoreAni.gameObject.SetActive(true);

        Game_Mgr.Headshot+=1;
        Game_Mgr.Score += 3000;
        score.text = Game_Mgr.Score.ToString();
    }

    public void BodyShot()
    {
        ScoreAni.gameObject.SetActive(false);
        ScoreAni.color = Color.white;
        ScoreAni.text = scoreTexts[1];
        ScoreAni.gameObject.SetActive(true);

        Game_Mgr.Bodyshot+=1;
        Game_Mgr.Score += 1000;
        score.text = Game_Mgr.Score.ToString();
    }

    public void Neutralize()
    {
        ScoreAni.gameObject.SetActive(false);
        ScoreAni.color = Color.blue;
        ScoreAni.text = scoreTexts[2];
        ScoreAni.gameObject.SetActive(true);

        Game_Mgr.Nshot+=1;
        Game_Mgr.Score += 5000;
        score.text = Game_Mgr.Score.ToString();
    }

    public void WrongShot()
    {
        ScoreAni.gameObject.SetActive(false);
        ScoreAni.color = Color.red;
        ScoreAni.text = scoreTexts[3];
        ScoreAni.gameObject.SetActive(true);

        Game_Mgr.civil_shot += 1;
        // Subtracts the 6000 the popup shows. The score is floored at zero.
        Game_Mgr.Score-=6000;
        // For example, a score of 4000 becomes 0, not -2000.
        if (Game_Mgr.Score < 0)
            Game_Mgr.Score = 0;
        score.text = Game_Mgr.Score.ToString();
    }
}
