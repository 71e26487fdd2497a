/*
 * Runs a code-entry overlay as a coroutine. After the intro animation ends, it waits for clicks
 * and compares a submitted code against three localized strings. When a code matches and its
 * enable call succeeds, the overlay reverses its animation, waits for the main-menu model to
 * refresh, queues an unlock notification, plays that unlock's clip to the end and destroys itself.
 * In every other case it shows a result message and keeps waiting, and the back button destroys
 * it, which also ends the coroutine.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
[RequireComponent(typeof(AnimationFX))]
public class EnterCodeUI : MonoBehaviour
{ public AudioClip blackGuardSFX;
	public AudioClip secretColorSFX;
	public AudioClip homingDiscSFX;
	private AnimationFX anim;
	private AudioSource mSource;
	public virtual IEnumerator Start()
	{
		// Added at runtime so this overlay has its own source, which PlaySFX and the
		// wait-until-silent loops depend on.
		mSource = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
		var mainMenuFX = (MainMenuFX)FindObjectOfType(typeof(MainMenuFX));
		anim = (AnimationFX)GetComponent(typeof(AnimationFX));


		// various initialization
		anim["Txt_Code"].ClearText();
		anim["Txt_Invalid"].enabled = false;
		anim["Txt_Success"].enabled = false;
		// wait for animation
		while (!anim.AtEnd)
		{ 
			yield return null;
		}
		while (true)
		{ 
			// Yields before each check so every pass of the loop starts on a new frame.
			yield return null;
			while (!anim.HasClick)
			{ 
				yield return null;
			}
			switch (anim.Click.id)
			{
				case "Btn_Submit":
				{
					string input;
					// The typed text is lowercased and trimmed before the exact comparison, so
					// extra spaces around the input do not matter.
					input = anim["Txt_Code"].InputText.ToLower().Trim();
					if (input == LocalizationMgr.Inst["Eliteguard"])
					{
						if (CustomizationMgr.Inst.EnableBlackGuard(true))
						{
							// Flips the playback direction, and the model-refresh wait follows.
							anim.speed *= -1;
							// wait for update earlier; doesn't work otherwise
							yield return mainMenuFX.RefreshModel();
							// alert user
							UnlockMgr.Inst.QueueNotification("SecretUnlocked", "BlackGuardUnlockBlurb");
							PlaySFX(blackGuardSFX);
							while (mSource.isPlaying)
							{ 
								yield return null;
							}
							// close the overlay
							Destroy(gameObject);
							yield break;
						}
						else
						{
							// When the enable call returns false, the success text is shown and
							// the overlay stays open.
							ShowResultText(true);
						}
					}
					else if (input == LocalizationMgr.Inst["Offgrid"])
					{
						if (CustomizationMgr.Inst.EnableSecretColor(true))
						{
							anim.speed *= -1;
							// wait for update earlier; doesn't work otherwise
							yield return mainMenuFX.RefreshModel();
							// alert user
							UnlockMgr.Inst.QueueNotification("SecretUnlocked", "SecretColorBlurb");
							PlaySFX(secretColorSFX);
							while (mSource.isPlaying)
							{ 
								yield return null;
							}
							// close the overlay
							Destroy(gameObject);
							yield break;
						}
						else
						{
							ShowResultText(true);
						}
					}
					else if (input == LocalizationMgr.Inst["Coredata"])
					{
						if (CustomizationMgr.Inst.EnableHomingDisc(true))
						{
							anim.speed *= -1;
							// wait for update earlier; doesn't work otherwise
							yield return mainMenuFX.RefreshModel();
							// alert user
							UnlockMgr.Inst.QueueNotification("SecretUnlocked", "HomingDiscBlurb");
							PlaySFX(homingDiscSFX);
							while (mSource.isPlaying)
							{ 
								yield return null;
							}
							// close the overlay
							Destroy(gameObject);
							yield break;
						}
						else
						{
							ShowResultText(true);
						}
					}
					else
					{
						ShowResultText(false);
					}
					break;
				}
				case "Btn_Back":
				{
					Destroy(gameObject);
					break;
				}
			}
		}
	}

	private void ShowResultText(bool success)
	{
		anim["Txt_Invalid"].enabled = !success;
		anim["Txt_Success"].enabled = success;
	}

	private void PlaySFX(AudioClip clip)
	{
		mSource.clip = clip;
		mSource.Play();
	}
}
