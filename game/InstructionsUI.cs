/*
 * Drives a track-selection screen built on an AnimationFX. Start fills the four track buttons with
 * images, dims them and hides most layers. Each Update then fades the highlight in with the
 * animation time and steps its time toward targetTime. A click on a track button moves targetTime
 * to that button's entry in frameSteps.
 */
using System;
using UnityEngine;


[Serializable]
[RequireComponent(typeof(AnimationFX))]
public class InstructionsUI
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
	
	public virtual void Start()
	{
		anim 			= GetComponent(typeof(AnimationFX)) as AnimationFX;
		highlightLayer 	= anim["Btn_TrackSelected"];
		highlightLayer.forceRefresh = true;
		targetTime 		= frameStart;
	
		// Btn_Track1 to Btn_Track4 take opponentImages[0] to [3], so the array needs at least four
		// entries.
		for(int i = 1; i < 5; i++)
		{
			AnimationData.Layer trackLayer = anim["Btn_Track" + i];
			trackLayer.SetImage(opponentImages[i - 1]);
			trackLayer.tintMod.a = 0.5f;
		}
		
		anim["Btn_LeftArrow"].enabled = false;
		anim["Btn_RightArrow"].enabled = false;
		anim["Btn_Track1"].enabled = false;
		anim["Btn_Track2"].enabled = false;
		anim["Btn_Track3"].enabled = false;
		anim["Btn_Track4"].enabled = false;
		anim["Btn_TrackSelected"].enabled = false;
		anim["Txt_TrackDescription"].enabled = false;
		anim["Txt_DifficultyTxt"].enabled = false;
		anim["Txt_EasyDifficulty"].enabled = false;
	}

	public virtual void Update()
	{
		// Alpha stays 0 until TimeRatio passes 1/6 and is full from 0.5; for example, TimeRatio
		// 0.3 gives 3 * 0.3 - 0.5 = 0.4.
		highlightLayer.tintMod.a = Mathf.Clamp01(3 * anim.TimeRatio - 0.5f);
		
		// Btn_TrackSelected is excluded because it also starts with Btn_Track but does not end in
		// a track digit.
		if (anim.HasClick == true && anim.Click.id.StartsWith("Btn_Track") == true && anim.Click.id != "Btn_TrackSelected") 
		{
			TrackSelection();
        }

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
	
	private void TrackSelection()
	{
		// Only the last character is parsed, so Btn_Track3 gives 3 and selects frameSteps[2].
		int trackNumber = System.Convert.ToInt32(anim.Click.id.Substring(anim.Click.id.Length - 1));
		targetTime = frameSteps[(trackNumber - 1)];
		
	}
}
