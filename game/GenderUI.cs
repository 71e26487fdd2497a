/*
 * Drives a menu for picking glow color and gender. Each frame, the two highlight layers turn on
 * once the menu animation passes their start times, and Update steps their times toward targets
 * taken from the current customization. A color click sets the glow color and waits on the model
 * refresh. A gender click hides the menu while the model refreshes and then shows it again.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
[RequireComponent(typeof(AnimationFX))]
public class GenderUI : MonoBehaviour
{ public float highlightSpeed;
	public float genderHighlightSpeed;
	private AnimationFX anim;
	public float targetTime;
	public float genderTime;
	private AnimationData.Layer highlightLayer;
	private AnimationData.Layer genderLayer;
	public float[] frameSteps;
	public float frameStart;
	public float timeMale;
	public float timeFemale;
	private MainMenuFX menuFx;
	public GenderUI()
	{
		highlightSpeed = 1;
		genderHighlightSpeed = 1;
		timeMale = 1.5f;
		timeFemale = 2.966f;
	}

	public virtual IEnumerator Start()
	{
		anim = (AnimationFX)GetComponent(typeof(AnimationFX));
		menuFx = (MainMenuFX)FindObjectOfType(typeof(MainMenuFX));
		highlightLayer = anim["Btn_ColorSelect"];
		genderLayer = anim["Btn_GenderSelect"];
		// glowColor indexes frameSteps directly, so frameSteps needs an entry for every color
		// index.
		targetTime = frameSteps[CustomizationMgr.Inst.glowColor];
		genderTime = !CustomizationMgr.Inst.IsFemale ? timeMale : timeFemale;
		while (true)
		{ 
			yield return null;
			highlightLayer.enabled = !(anim.time < frameStart);
			genderLayer.enabled = !(anim.time < timeMale);
			if (anim.HasClick)
			{ 
				if (anim.Click.id.StartsWith("Btn_Color"))
				{ 
					yield return ColorSelection();
				} 
				else if (anim.Click.id.StartsWith("Btn_Gender"))
				{
					yield return GenderSelection();
					Show();
				} 
			} 
		}
	}

	public virtual void Update()
	{
		highlightLayer.StepTimeTowards(targetTime, highlightSpeed);
		genderLayer.StepTimeTowards(genderTime, genderHighlightSpeed);
	}

	public virtual void SetTargetTime(int frameStep)
	{
		targetTime = frameSteps[frameStep];
	}

	private Coroutine ColorSelection()
	{
		var click = anim.Click.id;
		var index = click.Substring("Btn_Color".Length);
		// The suffix is one-based: Btn_Color3 gives frameIndex 2 and targetTime frameSteps[2], and
		// a non-numeric suffix makes int.Parse throw.
		int frameIndex = int.Parse(index) - 1;
		targetTime = frameSteps[frameIndex];
		CustomizationMgr.Inst.SetGlowColor(frameIndex);
		return menuFx.RefreshModel();
	}

	private Coroutine GenderSelection()
	{
		string click = anim.Click.id;
		var genderName = click.Substring("Btn_Gender".Length);
		print("gender selection = " + genderName);
		// Any suffix other than Male is treated as Female.
		if (genderName == "Male")
		{
			if (CustomizationMgr.Inst.SetGender(CustomizationMgr.Gender.Male))
			{
				genderTime = timeMale;
				Hide();
				return menuFx.RefreshModel();
			}
		}
		else if (CustomizationMgr.Inst.SetGender(CustomizationMgr.Gender.Female))
		{
			genderTime = timeFemale;
			Hide();
			return menuFx.RefreshModel();
		}
		// Reached when SetGender returns false; Start then yields one frame and still calls Show.
		return null;
	}

	private void Hide()
	{
		// Freezes the menu at its start so it stays hidden until Show resumes it at the end.
		anim.speed = 0;
		anim.GotoStart();
		highlightLayer.enabled = false;
		genderLayer.enabled = false;
	}

	private void Show()
	{
		anim.speed = 1;
		anim.GotoEnd();
		highlightLayer.enabled = false;
		genderLayer.enabled = false;
	}
}
