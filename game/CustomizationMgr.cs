/*
 * Holds the player's look and settings: gender, BlackGuard mode, a glow colour taken from a
 * palette or a secret colour, render quality and control mode. It also paints the active glow
 * colour onto the player materials. The Enable and Set methods keep BlackGuard, the secret colour
 * and the palette colour mutually exclusive, return whether anything changed, and repaint the
 * materials when the colour changes. ToMask and FromMask carry gender, render mode and palette
 * index inside the save data built by DDGame.
 */
using UnityEngine;

public class CustomizationMgr : MonoBehaviour
{
	public enum Gender
	{
		Male,
		Female
	}

	public enum RenderMode
	{
		Normal,
		HD
	}

	public enum ControlMode
	{
		Simple,
		Expert
	}

	public const string JsonKey = "cm";

	const int GenderBitIndex = 0;
	const int RenderBitIndex = 1;
	const int CtrlBitIndex = 2;
	const int ColorPackStartIndex = 3;
	const int ColorPackEndIndex = 9;

	public Color[] palette;
	public Color blackGuardColor;
	public Color secretColor;
	public Material[] playerMaterials;
	public int glowColor;
	public Gender gender;
	public bool isBlackGuard;
	public bool usingSecretColor;

	public RenderMode renderMode = RenderMode.HD;
	public ControlMode controls = ControlMode.Expert;

	public bool homingDisc;

	public static CustomizationMgr Inst
	{
		get
		{
			return cInst;
		}
	}
	/// <summary>
	/// BlackGuard overrides gender, so IsMale and IsFemale are both false while it is on.
	/// </summary>
	public bool IsMale
	{
		get
		{
			return !isBlackGuard && gender == Gender.Male;
		}
	}
	public bool IsFemale
	{
		get
		{
			return !isBlackGuard && gender == Gender.Female;
		}
	}
	/// <summary>
	/// Priority is BlackGuard first, then the secret colour, then the palette entry at glowColor.
	/// </summary>
	public Color GlowColor
	{
		get
		{
			if (isBlackGuard)
			{
				return blackGuardColor;
			}
			else if (usingSecretColor)
			{
				return secretColor;
			}
			return palette[glowColor];
		}
	}
	public Color RandomColor()
	{
		int index = Random.Range (0, palette.Length);
		// A roll equal to the current glow colour steps to the next entry, wrapping around. With 8
		// colours and glowColor 7, a roll of 7 gives index 0. With a one-entry palette the step
		// lands back on the same index.
		if (index == glowColor)
			index = (index + 1) % palette.Length;
		return palette[index];
	}
	public int CurrentRenderMode
	{
		get
		{
			return (int)renderMode;
		}
	}
	public int ToMask
	{
		get
		{
			BitMask32 mask = BitMask32.Empty;
			// The bit is set for any gender other than Female, and FromMask reads a set bit as
			// Male.
			mask.SetBit (GenderBitIndex, gender != Gender.Female);
			mask.SetBit (RenderBitIndex, renderMode == RenderMode.HD);
			mask.Pack (ColorPackStartIndex, ColorPackEndIndex, glowColor);
			return mask.mask;
		}
	}
	public void FromMask(int mask)
	{
		print (mask);
		BitMask32 custMask;
		custMask.mask = mask;
		gender = custMask.GetBit (GenderBitIndex) ? Gender.Male : Gender.Female;
		renderMode = custMask.GetBit (RenderBitIndex) ? RenderMode.HD : RenderMode.Normal;
		// Loading goes through SetGlowColor, so it also drops BlackGuard and the secret colour,
		// and repaints the materials when anything changed.
		SetGlowColor (custMask.Unpack (ColorPackStartIndex, ColorPackEndIndex));
	}
	public bool EnableBlackGuard(bool enable)
	{
		if (isBlackGuard != enable)
		{
			isBlackGuard = enable;
			// Turning BlackGuard on clears the secret colour, so turning BlackGuard off later
			// shows the palette colour rather than the secret one.
			if (isBlackGuard)
				usingSecretColor = false;
			SetMaterialColor (GlowColor);
			return true;
		}
		return false;
	}
	public bool EnableSecretColor(bool enable)
	{
		// Turning the secret colour on first drops BlackGuard. The && means nothing changes when
		// enable is false.
		bool blackGuardDropped = enable && EnableBlackGuard (false);
		if (blackGuardDropped || usingSecretColor != enable)
		{
			usingSecretColor = enable;
			SetMaterialColor (GlowColor);
			return true;
		}
		return false;
	}
	/// <summary>
	/// The enable argument is never read; this can only switch homing on, and returns true only on
	/// the first call.
	/// </summary>
	public bool EnableHomingDisc(bool enable)
	{
		if (!homingDisc)
		{
			homingDisc = true;
			return true;
		}
		return false;
	}
	public bool SetGender(Gender gender)
	{
		// Choosing a gender always drops BlackGuard first; the result is true if either that or
		// the gender changed.
		if (EnableBlackGuard (false) || this.gender != gender)
		{
			this.gender = gender;
			return true;
		}
		return false;
	}
	public bool SetGlowColor(int paletteIndex)
	{
		// Both calls happen before the comparison, so each always runs. If either changed state,
		// the palette colour is applied again below.
		bool blackGuardDropped = EnableBlackGuard(false);
		bool secretColorDropped = EnableSecretColor(false);
		if (blackGuardDropped || secretColorDropped || glowColor != paletteIndex)
		{
			glowColor = paletteIndex;
			usingSecretColor = false;
			SetMaterialColor (palette [glowColor]);
			return true;
		}
		return false;
	}
	void SetMaterialColor(Color c)
	{
		foreach (Material m in playerMaterials)
		{
			m.SetColor ("_GlowColor", c);
		}
	}
	public void SetControls(ControlMode mode)
	{
		controls = mode;
		// Simple is sent as 0 and Expert as 1.
		CyteraMgr.Inst.AlternateGameMode (mode == ControlMode.Simple ? 0 : 1);
	}
	public void QualitySettings(RenderMode mode)
	{
		// Acts only on a change. It needs a main camera carrying a GlowEffect, which is enabled
		// only in HD.
		if (renderMode != mode)
		{
			renderMode = mode;
			GlowEffect ge = Camera.main.GetComponent<GlowEffect>();
			ge.enabled = (renderMode == RenderMode.HD);
			UnityEngine.QualitySettings.currentLevel = mode == RenderMode.HD ? QualityLevel.Good : QualityLevel.Fastest;
		}
	}

	void OnEnable()
	{
		cInst = this;
	}

	void Start()
	{
		MonoBehaviour.DontDestroyOnLoad (this);

		// Paints the materials from the inspector values once at start-up.
		if (isBlackGuard)
		{
			SetMaterialColor (blackGuardColor);
		}
		else
		{
			SetMaterialColor (palette[glowColor]);
		}
	}

	static CustomizationMgr cInst;
}
