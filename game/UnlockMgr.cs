/*
 * Keeps a static instance that is set on enable and survives scene loads. Each notification
 * instantiates the popup prefab and fills its two text layers with localized strings.
 */
using UnityEngine;

public class UnlockMgr : MonoBehaviour
{
	public const string JsonKey = "um";
	public AnimationFX notificationPrefab;
	private static UnlockMgr cInst;

	public static UnlockMgr Inst
	{
		get
		{
			return cInst;
		}
	}
	
	public void QueueNotification(string label, string msg)
	{
		AnimationFX popup = Instantiate(notificationPrefab) as AnimationFX;

		popup["Txt_TrackUnlocked"].ShowLocalizedText(label);
		popup["Txt_SecondLine"].ShowLocalizedText(msg);
	}

	private void OnEnable()
	{
		cInst = this;
	}
	
	private void Start()
	{
		DontDestroyOnLoad(this);	
	}
}
