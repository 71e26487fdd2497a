/*
 * Drives an opponent-selection screen built on an AnimationFX. Start sets the images for opponent
 * buttons 2 to 4, hides their locked labels and shows opponent 1's text. Each Update fades the
 * highlight in with the animation time and steps it toward targetTime. Clicking a Btn_Opponent
 * button stores its digit, moves the highlight and swaps the text. CurrentActor turns the stored
 * number into an actor for callers.
 */
using System;
using UnityEngine;





[Serializable]
[RequireComponent(typeof(AnimationFX))]
public class OpponentUI
	: MonoBehaviour
{
	public float highlightSpeed = 1f;
	AnimationFX anim;
	public float targetTime;
	AnimationData.Layer highlightLayer;
	public Texture2D[] opponentImages;
	public Texture2D lockedTrackImage;
	public float[] frameSteps;
	public float frameStart = 1.5f;
	public int currentChoice;
	public int currentPage;
	public int opponentNumber = 1;
	/// <summary>
	/// Maps button number 1 to 4 onto an actor. The order is not sequential: button 1 gives
	/// BlackGuard and button 3 gives Male.
	/// </summary>
	DDGame.Actor[] opponentIndexToActor = new DDGame.Actor[]{
		DDGame.Actor.BlackGuard,
		DDGame.Actor.Sentry,
		DDGame.Actor.Male,
		DDGame.Actor.Rinzler
	};
	
	
	public virtual DDGame.Actor CurrentActor()
	{
		// opponentNumber is 1 until a click, and only values 1 to 4 index the table.
		return opponentIndexToActor[opponentNumber - 1];
	}
	
	public virtual void Start()
	{
		anim = GetComponent(typeof(AnimationFX)) as AnimationFX;
		highlightLayer = (anim["Btn_OpponentSelected"]);
		highlightLayer.forceRefresh = true;
		targetTime = frameStart;
	
		// Button 1 keeps its prefab image, while buttons 2 to 4 take opponentImages[1] to [3], so
		// the array needs four entries.
		for(int i = 2; i < 5; i++)
		{
			anim["Btn_Opponent" + i].SetImage(opponentImages[i - 1]);
			anim["BtnTxt_Opponent" + i + "Locked"].enabled = false;
		}
		anim["Txt_OpponentTitle"].ShowLocalizedText("OpponentName1");
		anim["Txt_OpponentDescription"].ShowLocalizedText("OpponentDescription1");
		anim["Txt_EasyDifficulty"].ShowLocalizedText("OpponentDifficulty1");
		
	}

	public virtual void Update()
	{
		// Alpha rises from 0 at TimeRatio 1/6 to full at 0.5; for example, 0.3 gives 0.4.
		highlightLayer.tintMod.a = Mathf.Clamp01(3 * anim.TimeRatio - 0.5f);
		
		if (anim.HasClick == true && anim.Click.id.StartsWith("Btn_Opponent") == true) 
		{
			OpponentSelection();
        }

		// This runs every frame, so the highlight keeps moving toward the last chosen frame at
		// highlightSpeed.
		highlightLayer.StepTimeTowards(targetTime, highlightSpeed);
		
	   
	}
	 public virtual void CurrentChoice(){
	}
	public virtual void CreateUnlocks(){
		
	}
	
	public virtual void SetTargetTime(int frameStep)
	{
			targetTime = frameSteps[(frameStep)];
	}
	
	private void OpponentSelection()
	{
		
		// "Btn_Opponent3" gives 3. That selects frameSteps[2], text keys ending in 3, and
		// Male from CurrentActor.
		opponentNumber = System.Convert.ToInt32(anim.Click.id.Substring(anim.Click.id.Length - 1));
		targetTime = frameSteps[(opponentNumber - 1)];
		anim["Txt_OpponentTitle"].ShowLocalizedText("OpponentName" + opponentNumber);
		anim["Txt_OpponentDescription"].ShowLocalizedText("OpponentDescription" + opponentNumber);
		anim["Txt_EasyDifficulty"].ShowLocalizedText("OpponentDifficulty" + opponentNumber);
	}
	
}
