/*
 * Fills and animates the level-completed dialog. Show marks the active level completed with a star
 * count in the player's save data, copies the run statistics from Cannon.instance into private
 * fields, opens the dialog and, when LogLevelsInfo is on, writes a row to log.csv in the save
 * folder. OnEnable starts AnimateLevelCompleted, which reveals the earned stars and counts each
 * label up from zero using those fields. Show fills the fields before it calls Dialogs.ShowDialog,
 * so they are already set if that call enables the object and starts the animation.
 */
using UnityEngine;
using TMPro;
using DarkTonic.MasterAudio;
using DG.Tweening;
using System.Collections;

public class formLevelCompleted : MonoBehaviour
{
	public TextMeshProUGUI labelTitle;
	public TextMeshProUGUI labelBallsUsed;
	public TextMeshProUGUI labelPops;
	public TextMeshProUGUI labelBallsLeft;
	public TextMeshProUGUI labelNuggets;
	public TextMeshProUGUI labelDiamonds;
	public TextMeshProUGUI labelLevelTime;
	public RectTransform btContinue;
	public RectTransform Star1;
	public RectTransform Star2;
	public RectTransform Star3;

	[Header("Runtime")]
	int BallsUsed;
	int Pops;
	int BallsLeft;
	int Nuggets;
	int Diamonds;
	float LevelTime;

	void Start()
	{
		// Stars start at zero scale so they stay hidden until the animation grows each earned one
		// to double size.
		Star1.transform.localScale = Vector3.zero;
		Star2.transform.localScale = Vector3.zero;
		Star3.transform.localScale = Vector3.zero;
	}

	void Update()
	{

	}

	public void Show()
	{
		Main.main.player.SaveData.getLevelInfo(Main.main.player.SaveData.ActiveLevel).Completed = true;
		// Stores 3 when DerrubouStar3 is false, otherwise 2 when DerrubouStar2 is false, otherwise
		// 1. For example, Star3 true and Star2 false gives 2, so this path never stores fewer than
		// 1 star.
		Main.main.player.SaveData.getLevelInfo(Main.main.player.SaveData.ActiveLevel).Stars = !MovementsBar.instance.DerrubouStar3 ? 3 : !MovementsBar.instance.DerrubouStar2 ? 2 : 1;

		labelTitle.SetText(I2.Loc.LocalizationManager.GetTermTranslation("levelcompleted"), Main.main.player.SaveData.ActiveLevel);
		BallsUsed = Cannon.instance.Statistics.Movements;
		Pops = (int)Cannon.instance.Statistics.Pops;
		// Remaining shots are the maximum minus those used, e.g. 30 allowed and 22 used gives 8.
		BallsLeft = Cannon.instance.Info.MaxMovements - Cannon.instance.Statistics.Movements;
		Nuggets = (int)Cannon.instance.Statistics.NuggetScore;
		Diamonds = (int)Cannon.instance.Statistics.DiamondScore;
		LevelTime = Cannon.instance.Statistics.LevelTime;
		Dialogs.ShowDialog(gameObject, 0.0f, ShowEffect.Move);

		if (Main.main.MainConfig.LogLevelsInfo)
		{
			string LogFileName = System.IO.Path.Combine(Main.main.MainConfig.SaveFolder, "log.csv");
			string Buffer = string.Empty;
			// The whole existing log is read into Buffer because the writer below overwrites the
			// file. A new file begins with a header row instead.
			if (System.IO.File.Exists(LogFileName))
			{
				System.IO.StreamReader reader = new System.IO.StreamReader(LogFileName);
				Buffer = reader.ReadToEnd();
				reader.Close();
			}
			else
				Buffer = string.Format("{0};{1};{2};{3};{4};{5};{6}\r\n", "Level", "Gold", "Diamond", "BallsUsed", "BallsLeft", "Pops", "LevelTime");

			// Columns follow the header order, and the level time is truncated to whole seconds.
			Buffer += string.Format("{0};{1};{2};{3};{4};{5};{6}", Main.main.player.SaveData.ActiveLevel, (int)Cannon.instance.Statistics.NuggetScore, (int)Cannon.instance.Statistics.DiamondScore, Cannon.instance.Statistics.Movements, Cannon.instance.Info.MaxMovements - Cannon.instance.Statistics.Movements, (int)Cannon.instance.Statistics.Pops, (int)LevelTime);
			// Rewrites the file with the old contents plus the new row, and WriteLine ends the row
			// so the next run's row starts on a fresh line.
			System.IO.StreamWriter writer = new System.IO.StreamWriter(LogFileName);
			writer.WriteLine(Buffer);
			writer.Close();
		}
	}

	public void OnEnable()
	{
		// The coroutine restarts on every enable, and the voice line plays only when Voice is on
		// in the save data.
		StartCoroutine(AnimateLevelCompleted());
		if (Main.main.SaveData.Voice)
			MasterAudio.PlaySound("level_completed");
	}

	public IEnumerator AnimateLevelCompleted()
	{
		// Initialize
		labelBallsUsed.text = "0";
		labelPops.text = "0";
		labelBallsLeft.text = "0";
		labelNuggets.text = "0";
		labelDiamonds.text = "0";
		labelLevelTime.text = "0:00";
		float Anim = 0.0f;

		// Labels are reset before the pause, so a reopened dialog counts from zero rather than
		// showing the last totals.
		yield return new WaitForSeconds(0.5f);

		// A star is revealed only when its DerrubouStar flag is false. Each revealed star waits
		// 0.3 s, which is shorter than the 0.5 s tween, so the bounces overlap in sequence.
		if (!MovementsBar.instance.DerrubouStar1)
		{
			Star1.transform.DOScale(Vector3.one * 2.0f, 0.5f).SetEase(Ease.InOutBounce);
			MasterAudio.PlaySound("star1");
			yield return new WaitForSeconds(0.3f);
		}

		if (!MovementsBar.instance.DerrubouStar2)
		{
			Star2.transform.DOScale(Vector3.one * 2.0f, 0.5f).SetEase(Ease.InOutBounce);
			MasterAudio.PlaySound("star2");
			yield return new WaitForSeconds(0.3f);

		}

		if (!MovementsBar.instance.DerrubouStar3)
		{
			Star3.transform.DOScale(Vector3.one * 2.0f, 0.5f).SetEase(Ease.InOutBounce);
			MasterAudio.PlaySound("star3");
			yield return new WaitForSeconds(0.3f);
		}


		yield return null;
		// BallsUsed
		if (BallsUsed > 0)
		{	
			Anim = 0.0f;
			// Anim rises by twice the frame time, so the count takes about 0.5 s. At 60 fps that
			// is about 0.033 per frame, or roughly 30 frames, and the tick sound plays on each
			// frame.
			while (Anim < 1.0f)
			{
				Anim += Time.deltaTime * 2.0f;
				labelBallsUsed.text = ((int)(BallsUsed*Anim)).ToString();
				MasterAudio.PlaySound("sfx_points");
				yield return null;
			}
			// The exact total is written after the loop because truncation or an overshoot on the
			// last step can leave a different number. A zero count skips the loop, and its label
			// stays "0".
			labelBallsUsed.text = BallsUsed.ToString();
		}

		// Pops
		if (Pops > 0)
		{
			Anim = 0.0f;
			while (Anim < 1.0f)
			{
				Anim += Time.deltaTime * 2.0f;
				labelPops.text = ((int)(Pops * Anim)).ToString();
				MasterAudio.PlaySound("sfx_points");
				yield return null;
			}
			labelPops.text = Pops.ToString();
		}

		// BallsLeft
		if (BallsLeft > 0)
		{		
			Anim = 0.0f;
			while (Anim < 1.0f)
			{
				Anim += Time.deltaTime * 2.0f;
				labelBallsLeft.text = ((int)(BallsLeft * Anim)).ToString();
				MasterAudio.PlaySound("sfx_points");
				yield return null;
			}
			labelBallsLeft.text = BallsLeft.ToString();
		}

		// LevelTime
		Anim = 0.0f;
		// Time always animates, even at zero, over about 1 s. The clamp makes the last frame show
		// the full time, e.g. 125.4 s shows "2:05".
		while (Anim < 1.0f)
		{
			Anim = Mathf.Clamp(Anim + Time.deltaTime, 0.0f, 1.0f);
			System.TimeSpan TS = System.TimeSpan.FromSeconds(LevelTime * Anim);      
			labelLevelTime.text = string.Format("{0}:{1:D2}", TS.Minutes, TS.Seconds);
			MasterAudio.PlaySound("sfx_points");
			yield return null;
		}

		// Nuggets
		if (Nuggets > 0)
		{	
			Anim = 0.0f;
			while (Anim < 1.0f)
			{
				Anim += Time.deltaTime * 2.0f;
				labelNuggets.text = ((int)(Nuggets * Anim)).ToString();
				MasterAudio.PlaySound("sfx_points");
				yield return null;
			}
			labelNuggets.text = Nuggets.ToString();
		}

		// Diamonds
		if (Diamonds > 0)
		{	
			Anim = 0.0f;
			while (Anim < 1.0f)
			{
				// Diamonds count four times faster, in about 0.25 s.
				Anim += Time.deltaTime * 4.0f;
				labelDiamonds.text = ((int)(Diamonds * Anim)).ToString();
				MasterAudio.PlaySound("sfx_points");
				yield return null;
			}
			labelDiamonds.text = Diamonds.ToString();
		}

		yield return null;
	}
}
