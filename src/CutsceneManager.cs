using UnityEngine;
using UnityEngine.Video;
using NaughtyAttributes;
using UnityEngine.UI;
using System;
using System.Collections;
using UnityEngine.SceneManagement;

/// <summary>
/// One inspector entry per CutsceneType. The ShowIf members only control inspector visibility.
/// </summary>
[Serializable]
public struct Cutscene
{
    public CutsceneType cutsceneType;
    public VideoClip video;

    public bool hasFadeout;
    [AllowNesting, ShowIf("hasFadeout")]
    public float fadeoutTime;

    public CutsceneAction[] actionsBefore;
    public CutsceneAction[] actionsAfter;

	public bool teleportAtEnd;

	[AllowNesting, ShowIf("teleportAtEnd")]
	public bool teleportToTransform;

    [AllowNesting, ShowIf("showCords")]
    public Vector3 teleportPoint;
	
	[AllowNesting, ShowIf("showTransform")]
	public Transform teleportTransform;

    bool showCords => teleportAtEnd && !teleportToTransform;
    bool showTransform => teleportAtEnd && teleportToTransform;

    [AllowNesting, ShowIf("showLoadzones")]
	public bool changeLoadzones;
    /// <summary>
    /// The loadzone options show only in a scene named Main. changeLoadzones is still applied at
    /// runtime in any scene.
    /// </summary>
    bool showLoadzones => SceneManager.GetActiveScene().name == "Main";

    [AllowNesting, ShowIf("EditLoadzones")]
	public LoadZone newLoadzones;
    bool EditLoadzones => changeLoadzones && showLoadzones;

}

/// <summary>
/// Plays cutscene videos with timed actions before and after. Only a cutscene at or before the
/// furthest one already seen can be skipped.
/// </summary>
public class CutsceneManager : MonoBehaviour
{
    public const string LAST_CUTSCENE_KEY = "lastcutscene";
    
    private static CutsceneManager _instance;

    [SerializeField] private Cutscene[] cutscenes;

	[SerializeField] private VideoPlayer videoPlayer;

	public RawImage cutsceneRawimage;

    private Cutscene currentCutscene;
	private VideoClip currentClip;

	private bool isplaying;

	private Vector3 cameraForward;

	private bool isSkipped;

	private IEnumerator CutsceneLogicCorutine;
	private IEnumerator FailsafeCorutine;

	int lastViewedCutscene;

	private bool canSkip;
	private bool tryingToSkip;

	[SerializeField] private GameObject skipUI;

	private CutsceneType preparedCutscenetype;
	private bool hasPreparedVideo;

	private bool gameIsFocused;

	private bool failsaifeTriggerd;

	public static CutsceneManager Instance => _instance;


    private void Awake()
    {
        // On a duplicate, the first instance is kept, but this one still runs the rest of Awake.
        if (_instance != null)
		{
			Debug.LogError("MORE THAN ONE CutsceneManager IN THE SCENE");

			foreach(var item in FindObjectsOfType(typeof(CutsceneManager)))
			{
				Debug.LogError(item.name + " Has CutsceneManager", item);
			}
		}
        else
        {
            _instance = this;
        }
        lastViewedCutscene = 0;
        // Stores the index + 1 of the furthest cutscene seen. 0, the default when the key is
        // missing, means none.
        lastViewedCutscene = PlayerPrefs.GetInt(LAST_CUTSCENE_KEY);
	
		videoPlayer.SetTargetAudioSource(0, videoPlayer.GetComponent<AudioSource>());
	
		// Clears the render texture so a stale frame is not shown on the next play.
		videoPlayer.targetTexture.Release();
		videoPlayer.gameObject.SetActive(false);
		

		StartCoroutine(Initialize());
    }

	IEnumerator Initialize()
	{
		// Waiting until the end of the frame gives other objects' Awake and Start a chance to run
		// before the intro begins.
		yield return new WaitForEndOfFrame();
		
		if(SceneController.GetCurrentScene().name == "CabinToHills")
		{
			StartCutscene(CutsceneType.intro);
		}
	}


    public void StartCutscene(int enumNum)
    {
        StartCutscene((CutsceneType)enumNum);
    }

    public void StartCutscene(CutsceneType cutscene)
    {
		
        if(isplaying)
		{
			Debug.LogError("Tried to start a cutscene while cutscene was playing. Ignoring.");
			return;
		}
		
		// A prepared video takes precedence. The argument is then used only for the seen check.
		if(!hasPreparedVideo)
		{
			// A type not in cutscenes gives -1, and this index throws.
			currentCutscene = cutscenes[GetCutsceneNum(cutscene)];
			VideoClip clip = currentCutscene.video;

			if(clip == null)
			{
				Debug.LogError("Could not find cutscene");
				return;
			}
			
			currentClip = clip;
		}

		// Cleared before playback so the next call looks up its own clip.
		hasPreparedVideo = false;

		CutsceneSeenCheck(cutscene);

		// Saved so the camera faces the same way after the video.
		cameraForward = PlayerData.instace.playerCameraTransform.forward;

		
		CutsceneLogicCorutine = CutsceneLogic();
		StartCoroutine(CutsceneLogicCorutine);
    }

    public void PrepareCutscene(int enumNum)
	{
		PrepareCutscene((CutsceneType)enumNum);
	}

	public void PrepareCutscene(CutsceneType cutscene)
	{
        
		// Only one video can be prepared at a time. Prepare starts loading the clip ahead of
		// playback.
		if(hasPreparedVideo)
		{
			Debug.LogWarning("Already has a prepared video");
			return;
		}
		
		currentCutscene = cutscenes[GetCutsceneNum(cutscene)];
		VideoClip clip = currentCutscene.video;

		if(clip == null)
		{
			Debug.LogError("Couldn't find cutscene to prepare");
			return;
		}

		videoPlayer.gameObject.SetActive(true);
		
		

		currentClip = clip;
        videoPlayer.clip = clip;
        videoPlayer.Prepare();
		preparedCutscenetype = cutscene;
        hasPreparedVideo = true;
	}
	
	

	

	public void CutsceneSeenCheck(CutsceneType cutscene)
	{
		// Compared by array position. For example, a stored 3 makes the cutscenes at indices 0 to
		// 2 skippable. Otherwise the new furthest index is recorded.
		if (lastViewedCutscene >= (GetCutsceneNum(cutscene) + 1))
			canSkip = true;
		else
		{
			lastViewedCutscene = (GetCutsceneNum(cutscene) + 1);
			PlayerPrefs.SetInt(LAST_CUTSCENE_KEY, lastViewedCutscene);
			PlayerPrefs.Save();
		}
	}
    
    private void Update()
    {
		// The first Space press shows the skip UI and the second one skips.
		if(isplaying)
		{
			if(Input.GetKeyDown(KeyCode.Space))
			{
				if(!isSkipped)
				{
					if(canSkip)
					{
						if(tryingToSkip)
						{
							isSkipped = true;
							
							// Stopping the failsafe and the waiting cutscene logic here keeps them from
							// running the after-actions a second time.
							if(FailsafeCorutine != null)
								StopCoroutine(FailsafeCorutine);
							if(CutsceneLogicCorutine != null)
								StopCoroutine(CutsceneLogicCorutine);
							
							StartCoroutine(DebugSkip());
						}
						else
						{
							if(skipUI != null)
								skipUI.SetActive(true);
							else
								Debug.LogError("Skipui is null", this);

							tryingToSkip = true;
						}
					}
				}
			}
		}
    }

	private void OnApplicationPause(bool pause)
	{
		gameIsFocused = !pause;
	}

    private IEnumerator DebugSkip()
    {
        DisableCutscenePlayer();
		
		for(int i = 0; i < currentCutscene.actionsAfter.Length; i++)
        {
            CutsceneAction action = currentCutscene.actionsAfter[i];
            action.action.Invoke();
			canSkip = false;
            yield return new WaitForSeconds(action.timeBeforeNextAction);
        }
    }

	/// <summary>
	/// Counts 7.5 s of focused unscaled time. If the video is not playing by then, it runs the
	/// actions itself, and also the before-actions when onlyAfter is false.
	/// </summary>
	private IEnumerator FailSafe(bool onlyAfter)
	{
		failsaifeTriggerd = false;
        float timer = 0;
        const float checkAfterTime = 7.5f;

		bool removeUntabbedTime = false;
		while(timer < checkAfterTime)
        {
            // Nothing is counted during the first 20 s since startup.
            if(Time.unscaledTime > 20f)
			{
				// so when we are in game we wont trigger this before videoplayer have had time to play it.
				if(gameIsFocused)
				{
					// The first focused frame after losing focus is not counted, so the time spent
					// away is not added to the timer.
					if(removeUntabbedTime)
					{removeUntabbedTime = false;}
					else
					{
						timer += Time.unscaledDeltaTime;
					}
				}
				else{
					removeUntabbedTime = true;
				}
			}
			
            yield return null;
        }

		// This is checked only once. If the video is playing at that moment, the failsafe ends
		// without acting.
		if(!videoPlayer.isPlaying)
		{
			// This flag makes DisableCutscenePlayer leave this coroutine running so it can finish
			// the actions.
			failsaifeTriggerd = true;
			
            ErrorLog.Log("Cutscene failed to load. Skipping cutscene...");
			DisableCutscenePlayer();
			if(!onlyAfter)
			{
				for(int i = 0; i < currentCutscene.actionsBefore.Length; i++)
				{
					CutsceneAction action = currentCutscene.actionsBefore[i];
					action.action.Invoke();
					yield return new WaitForSeconds(action.timeBeforeNextAction);
				}
			}
			if(isSkipped)
			{
				isSkipped = false;
			}
			
            for (int i = 0; i < currentCutscene.actionsAfter.Length; i++)
            {
				
                CutsceneAction action = currentCutscene.actionsAfter[i];
                action.action.Invoke();
                yield return new WaitForSeconds(action.timeBeforeNextAction);
            }
		}

        FailsafeCorutine = null;
	}

    IEnumerator CutsceneLogic()
	{
		if(currentCutscene.hasFadeout)
        {
            FadeController.Instance.Fadeout(currentCutscene.fadeoutTime);
            // The extra 0.01 s lets the fade finish before the actions start.
            yield return new WaitForSeconds(currentCutscene.fadeoutTime + 0.01f);
        }
		for(int i = 0; i < currentCutscene.actionsBefore.Length; i++)
        {
            CutsceneAction action = currentCutscene.actionsBefore[i];
            action.action.Invoke();
            yield return new WaitForSeconds(action.timeBeforeNextAction);
        }

		EnableCutscenePlayer();

        // The end condition is checked only after playback starts. It needs the player stopped and
        // time - 0.1 at or past 90% of the length. For example, a 20 s clip needs time ≥ 18.1 s.
        yield return new WaitUntil(() => videoPlayer.isPlaying);
        yield return new WaitUntil(() => videoPlayer.isPlaying == false && videoPlayer.time - 0.1 >= currentClip.length * 0.9);

        if(isSkipped)
        {
            isSkipped = false;
        }
        else
        {
            DisableCutscenePlayer();
            
            for(int i = 0; i < currentCutscene.actionsAfter.Length; i++)
            {
                CutsceneAction action = currentCutscene.actionsAfter[i];
                action.action.Invoke();
                yield return new WaitForSeconds(action.timeBeforeNextAction);
            }
        }
    }

    

	#region TOGGLE

	void EnableCutscenePlayer()
	{
		// The game is paused and the pause menu blocked while the video plays.
		InGameMenuManager.Instance.SetCanPauseGame(false);
		InGameMenuManager.Instance.TogglePause(true);
		isplaying = true;
		videoPlayer.clip = currentClip;
		videoPlayer.gameObject.SetActive(true);
		videoPlayer.time = 0;

		videoPlayer.Play();

		// onlyAfter is true because CutsceneLogic has already run the before-actions.
		FailsafeCorutine = FailSafe(true);
		StartCoroutine(FailsafeCorutine);

	}

	void DisableCutscenePlayer()
	{
		// When the failsafe has triggered, this call comes from it, and stopping it would end its
		// own action loop.
		if(!failsaifeTriggerd)
		{
			if(FailsafeCorutine != null)
				StopCoroutine(FailsafeCorutine);
		}

        canSkip = false;
		skipUI.SetActive(false);
		tryingToSkip = false;

        isSkipped = false;

		InGameMenuManager.Instance.SetCanPauseGame(true);
		InGameMenuManager.Instance.TogglePause(false);
        // The saved camera direction is restored first, so a transform teleport below can override
        // it.
        PlayerData.instace.playerController.SetCameraForward(cameraForward, true);
		PlayerData.instace.playerController.ResetVelocity();

		if(currentCutscene.changeLoadzones)
		{
			Debug.Log("LOAD: " + currentCutscene.newLoadzones.ToString() + " | Unload: " + LoadZoneController.InvertLoadzone(currentCutscene.newLoadzones).ToString());
			// Loads newLoadzones and unloads its inverse.
			LoadZoneController.Instance.UpdateLoadZones(currentCutscene.newLoadzones, LoadZoneController.InvertLoadzone(currentCutscene.newLoadzones));
		}

		if(currentCutscene.teleportAtEnd)
		{
			TeleportPlayer();
		}

        FadeController.Instance.FadeIn(0.33f);
		isplaying = false;
		videoPlayer.clip = null;
		videoPlayer.targetTexture.Release();
		videoPlayer.time = 0;
		
		videoPlayer.gameObject.SetActive(false);
	}

	#endregion

	void TeleportPlayer()
	{
		// A transform teleport also turns the camera. A null transform falls back to
		// teleportPoint.
		if(currentCutscene.teleportToTransform && currentCutscene.teleportTransform != null)
		{
			PlayerData.instace.playerController.TeleportToPointInstant(currentCutscene.teleportTransform.position);
			PlayerData.instace.playerController.SetCameraForward(currentCutscene.teleportTransform.forward, true);
			return;
		}

		PlayerData.instace.playerController.TeleportToPointInstant(currentCutscene.teleportPoint);
	}

    /// <summary>
    /// Returns -1 when the type is not found.
    /// </summary>
    int GetCutsceneNum(CutsceneType cutscene)
	{
		for (int i = 0; i < cutscenes.Length; i++)
		{
			if (cutscenes[i].cutsceneType == cutscene)
			{
				return i;
			}
		}

		Debug.Log("Could not find cutscene num");
		return -1;
	}

	VideoClip GetVideo(CutsceneType cutscene)
	{
		for (int i = 0; i < cutscenes.Length; i++)
		{
			if (cutscenes[i].cutsceneType == cutscene)
			{
				return cutscenes[i].video;
			}
		}

		return null;
	}
}
