/*
 * Shows a render-quality picker whose highlight layer slides to the frame of the chosen mode.
 * Start uses the current render mode as an index into frameSteps to place the highlight. Update
 * moves the QualitySelect layer's time toward targetTime at highlightSpeed and applies clicks on
 * Btn_ buttons. Btn_Ok closes the picker by destroying its object.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
[RequireComponent(typeof(AnimationFX))]
public class QualitySettingsUI : MonoBehaviour
{
	
	#region Private Variables

	private AnimationFX anim;
	private AnimationData.Layer highlightLayer;

	#endregion
	
	#region Public Variables

	public float	highlightSpeed = 1.0f;
	public float	targetTime;
	/// <summary>
	/// Highlight times for each mode. Index 0 is Normal and index 1 is HD, matching
	/// RenderModeSelection.
	/// </summary>
	public float[] 	frameSteps;
	public float 	frameStart;

	#endregion
	
	#region Unity Event Functions
	
	public void Start()
	{
		anim = GetComponent(typeof(AnimationFX)) as AnimationFX;
		highlightLayer = anim.data.FindLayer("QualitySelect");
		
		// The render mode's value indexes frameSteps.
		targetTime = frameSteps[CustomizationMgr.Inst.CurrentRenderMode];
	}

	public void Update()
	{
		// The highlight shows only once the main timeline reaches frameStart.
		highlightLayer.enabled = (anim.time >= frameStart);
				
		if(anim.HasClick)
		{
			// Btn_Ok also starts with Btn_, so it passes through RenderModeSelection first. There
			// its suffix Ok matches no mode, and nothing changes.
			if(anim.Click.id.StartsWith("Btn_"))
				RenderModeSelection();
			if(anim.Click.id == "Btn_Ok")
				Destroy(gameObject);
		}
		
		highlightLayer.StepTimeTowards(targetTime, highlightSpeed);
	}
	
	#endregion
	
	#region Public Functions

	public void SetTargetTime(int frameStep)
	{
		targetTime = frameSteps[frameStep];
	}
	
	#endregion
	
	#region Private Functions
	
	private void RenderModeSelection()
	{
		// Strips the four-character Btn_ prefix, so Btn_HD becomes HD.
		string modeName = anim.Click.id.Substring(4);
		
		if(modeName == "Normal")
		{
			targetTime = frameSteps[0];
			CustomizationMgr.Inst.QualitySettings(CustomizationMgr.RenderMode.Normal);
		}
		else if(modeName == "HD")
		{
			targetTime = frameSteps[1];
			CustomizationMgr.Inst.QualitySettings(CustomizationMgr.RenderMode.HD);
		}
	}
	
	#endregion
}
