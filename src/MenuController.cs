/*
 * Drives the main menu: it switches from the menu to its sub-panels, runs the looping title and
 * button particle effects, walks the first-run guide through DialogController dialogs, and offers
 * gift panels. Start runs its first-show branch once per app session because firstShow is static.
 * That branch either shows a gift or, on later Starts, goes straight to the ready panel. OnEnable
 * and OnDisable work as a pair: OnEnable starts the repeating particle timers and resumes guide
 * dialogs, and OnDisable cancels the timers and undoes guide highlights, both keyed by
 * PlayerData.Instance.dialogNo. The Go methods refuse to navigate at certain dialog steps, so
 * during the guide the player can only press the highlighted button.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuController : MonoBehaviour
{
	public GameObject panel_menu;
	public GameObject panel_ready;
	public GameObject panel_storage;
	public GameObject panel_rank;
	public GameObject panel_analyze;
	public GameObject panel_challenge;
	public GameObject panel_gift4;
	public GameObject panel_gift3;
	public UISprite gift3bn;
	public UILabel gift3Label;
	public UILabel gift4Label;
	public GameObject panel_money;
	public GameObject root3;
	public GameObject storage2;
	public ParticleSystem startParticle;
	public ParticleSystem titleParticle;
	public ParticleSystem titleParticle2;
	public ParticleSystem[] starParticles;
	public UISprite title;
	public GameObject allFX;
	public GameObject allButton;
	
	public GameObject panel_dialog;
	/// <summary>
	/// Fetched lazily in OnEnable from panel_dialog. DialogFinish is subscribed to its onFinish
	/// only while a guide dialog is playing.
	/// </summary>
	DialogController dialogController;
	
	public GameObject grayCover;
	public UISprite storageSprite;
	public UISprite rankSprite;
	public UISprite analyzeSprite;
	public UISprite startSprite;
	public GameObject guideTip1;
	public GameObject guideTip2;
	public GameObject guideTip3;
	
	GiftController giftController4;
	GiftController giftController3;
	/// <summary>
	/// Seconds of real time between timed gift offers, compared against hasShowGift in OnEnable.
	/// </summary>
	int giftDeltaTime = 3600;
	/// <summary>
	/// Static count of gift offers made this app session, so it survives reloading the menu scene.
	/// </summary>
	static int hasShowGift;
	PlayFillSprite playFillSprite;
	/// <summary>
	/// Static, so it stays true only until the first Start of the app session; later menu openings
	/// take the other branches.
	/// </summary>
	static bool firstShow = true;
	
	/// <summary>
	/// Removing the handler before adding it keeps exactly one FillSpriteFinish subscription. The
	/// gift controllers are cached here because Start, ShowGift and HideGuide call into them.
	/// </summary>
	void Awake(){
		if(playFillSprite == null){
			playFillSprite = GetComponent<PlayFillSprite>();
		}
		playFillSprite.onFillFinish -= FillSpriteFinish;
		playFillSprite.onFillFinish += FillSpriteFinish;
		if(giftController4 == null){
			giftController4 = panel_gift4.GetComponent<GiftController>();
		}
		if(giftController3 == null){
			giftController3 = panel_gift3.GetComponent<GiftController>();
		}
	}
	
	void Start ()
	{
		Debug.Log("---------firstShow="+firstShow+","+PlayerData.guideNo);
		// On the first show, a player past the guide (guideNo above 3) gets gift type 0 when
		// guideFinish is 1, or else a random gift, which counts toward hasShowGift. On later
		// Starts, such a player goes straight to the ready panel.
		if(firstShow){
			firstShow = false;
			if(PlayerData.guideNo > 3){
				if(PlayerData.guideFinish == 1){
					giftController3.SetGiftType(0);
					Root3Show(panel_gift3);
					Debug.Log("show guide gift");
				}else{
					hasShowGift ++;
					Debug.Log("ShowGift");
					ShowGift();
				}
			}
		}else{
			if(PlayerData.guideNo > 3){
				GoReady();
			}
		}
	}
	
	/// <summary>
	/// Collects planes 1 to 5 that are not owned under keys 0..n-1, so a random key picks one of
	/// them. For example, with planes 2 and 4 missing the map is {0:2, 1:4}, and key 1 gives index4
	/// = 5 + 4 = 9. Type 1 picks 11 to 14, because the integer Random.Range excludes its maximum.
	/// </summary>
	void ShowGift(){
		Dictionary<int,int> notGetPlanes = new Dictionary<int, int>();
		int index=0;
		for(int i=1;i<6;i++){
			if(PlayerData.Instance.GetPlane(i) == 0){
				notGetPlanes.Add(index, i);
				index++;
			}
		}
		int type = Random.Range(0,2);
		// When every plane is owned, type 0 would index an empty map, so type 1 is forced.
		if(notGetPlanes.Count == 0){
			type = 1;
		}
		Debug.Log("--type="+type);
		switch(type){
		case 0:
			int index4 = 5+notGetPlanes[Random.Range(0,notGetPlanes.Count)];
			giftController4.SetGiftType(index4);
			Root3Show(panel_gift4);
			break;
		case 1:
			int index3 = 11+Random.Range(0,4);
			giftController3.SetGiftType(index3);
			Root3Show(panel_gift3);
			break;
		}
	}
	
	/// <summary>
	/// The panel only shows when its parent root3 is also active, so both are switched on.
	/// </summary>
	void Root3Show(GameObject obj){
		root3.SetActive(true);
		obj.SetActive(true);
	}
	
	/// <summary>
	/// Runs each time a guide dialog finishes and advances dialogNo. At step 1 it advances guideNo
	/// and reloads through the Load scene into Main. At steps 7, 10 and 13 it shows the gray cover
	/// and lifts the matching button sprite to depth 4 so that button stays above the cover next to
	/// its tip; OnDisable puts the depth back to 1.
	/// </summary>
	void DialogFinish(){
		PlayerData.Instance.dialogNo++;
		if(PlayerData.Instance.dialogNo == 1){
			PlayerData.guideNo ++;
			SceneLoading.TargetSence = "Main";
			Application.LoadLevel("Load");
		}else if(PlayerData.Instance.dialogNo == 7){
			grayCover.SetActive(true);
			guideTip1.SetActive(true);
			storageSprite.depth = 4;
		}else if(PlayerData.Instance.dialogNo == 10){
			grayCover.SetActive(true);
			guideTip3.SetActive(true);
			startSprite.depth = 4;
		}else if(PlayerData.Instance.dialogNo == 13){
			grayCover.SetActive(true);
			guideTip2.SetActive(true);
			rankSprite.depth = 4;
			analyzeSprite.depth = 4;
			PlayerData.money += 1000;
		}
	}
	
	void OnDestory(){
		playFillSprite.onFillFinish -= FillSpriteFinish;
		if(dialogController != null){
			dialogController.onFinish -= DialogFinish;
		}
		firstShow = true;
	}
	
	/// <summary>
	/// The IsInvoking checks keep repeated enables from stacking timers. The start particle fires
	/// at 5 s and then every 20 s, the fill animation at 10 s and then every 33 s, and
	/// titleParticle2 at 2.5 s and then every 5 s.
	/// </summary>
	void OnEnable(){
		startParticle.gameObject.SetActive(true);
		titleParticle.gameObject.SetActive(true);
		titleParticle2.gameObject.SetActive(true);
		if(!IsInvoking("PlayStartParticle")){
			InvokeRepeating("PlayStartParticle", 5, 20);
		}
		if(!IsInvoking("PlayTitleParticleBefore")){
			InvokeRepeating("PlayTitleParticleBefore", 10, 33);
		}
		// Stopped so that its first play comes from the PlayTitleParticle2 timer.
		titleParticle2.Stop();
		if(!IsInvoking("PlayTitleParticle2")){
			InvokeRepeating("PlayTitleParticle2", 2.5f, 5);
		}
		
		for(int i=0;i<starParticles.Length;i++){
			starParticles[i].gameObject.SetActive(true);
		}
		
		// While the guide runs, the effects stay hidden until HideGuide turns them back on. Step 0
		// also hides every button. Step 2 sets curPlane before SetLevel because SetLevel writes to
		// the current plane. Other guide states only resume a dialog at dialogNo 9 or 12.
		if(PlayerData.guideNo <= 3){
			allFX.SetActive(false);
			if(dialogController == null){
				dialogController = panel_dialog.GetComponent<DialogController>();
			}
			Debug.Log("PlayerData.guideNo="+PlayerData.guideNo+","+PlayerData.Instance.dialogNo);
			if(PlayerData.guideNo == 0){
				allButton.SetActive(false);
				panel_dialog.SetActive(true);
				dialogController.onFinish -= DialogFinish;
				dialogController.onFinish += DialogFinish;
				dialogController.Play();
			}else if(PlayerData.guideNo == 2){					
				panel_dialog.SetActive(true);
				dialogController.onFinish -= DialogFinish;
				dialogController.onFinish += DialogFinish;
				dialogController.Play();
				PlayerData.Instance.curPlane = 1;
				PlayerData.Instance.SetLevel(6);
			}else if(PlayerData.Instance.dialogNo == 9 || PlayerData.Instance.dialogNo == 12){				
				panel_dialog.SetActive(true);
				dialogController.onFinish -= DialogFinish;
				dialogController.onFinish += DialogFinish;
				dialogController.Play();
			}
		}
		// On the first enable, OnEnable runs before Start, so firstShow is still true and no timed
		// gift competes with the one Start shows.
		if(PlayerData.guideNo > 3 && !firstShow){
			// Offers a gift once per elapsed giftDeltaTime: with hasShowGift 1, the next offer
			// comes after 7200 seconds of runtime, since 7200/3600 = 2 is greater than 1, and
			// each later one giftDeltaTime after it.
			if((int)Time.realtimeSinceStartup / giftDeltaTime > hasShowGift){
				hasShowGift ++;
				ShowGift();
			}
		}
		Debug.Log("Time.realtimeSinceStartup="+Time.realtimeSinceStartup);
		
	}
	
	/// <summary>
	/// Cancels the timers and hides the particle objects that OnEnable turned on. The guide
	/// highlight for the current step is reversed. The dialog handler is removed so a dialog cannot
	/// advance the guide while the menu is hidden.
	/// </summary>
	void OnDisable(){
		if(IsInvoking("PlayStartParticle")){
			CancelInvoke("PlayStartParticle");
		}
		if(IsInvoking("PlayTitleParticleBefore")){
			CancelInvoke("PlayTitleParticleBefore");
		}
		if(IsInvoking("PlayTitleParticle2")){
			CancelInvoke("PlayTitleParticle2");
		}
		if(startParticle != null && startParticle.isPlaying){
			startParticle.Stop();
			startParticle.gameObject.SetActive(false);
		}
		if(titleParticle != null && titleParticle.isPlaying){
			titleParticle.Stop();
			titleParticle.gameObject.SetActive(false);
		}
		if(titleParticle2 != null && titleParticle2.isPlaying){
			titleParticle2.Stop();
			titleParticle2.gameObject.SetActive(false);
		}
		for(int i=0;i<starParticles.Length;i++){
			if(starParticles[i] != null){
				starParticles[i].gameObject.SetActive(false);
			}
		}
		if(PlayerData.guideNo <= 3){
			if(PlayerData.Instance.dialogNo == 7){
				grayCover.SetActive(false);
				guideTip1.SetActive(false);
				storageSprite.depth = 1;
			}else if(PlayerData.Instance.dialogNo == 10){
				grayCover.SetActive(false);
				guideTip3.SetActive(false);
				startSprite.depth = 1;
			}else if(PlayerData.Instance.dialogNo == 13){
				grayCover.SetActive(false);
				guideTip2.SetActive(false);
				rankSprite.depth = 1;
				analyzeSprite.depth = 1;
			}
		}
		if(dialogController != null){
			dialogController.onFinish -= DialogFinish;
		}
		Debug.Log("Time.realtimeSinceStartup="+Time.realtimeSinceStartup);
	}
	
	/// <summary>
	/// Ends the guide by undoing the step-13 highlight and setting guideNo to 4, so every guideNo
	/// &gt; 3 branch applies from then on. It marks guideFinish, shows gift type 0 and restores the
	/// effects.
	/// </summary>
	public void HideGuide(){
		grayCover.SetActive(false);
		guideTip2.SetActive(false);
		rankSprite.depth = 1;
		analyzeSprite.depth = 1;
		PlayerData.guideNo = 4;
		PlayerData.guideFinish = 1;
		giftController3.SetGiftType(0);
		Root3Show(panel_gift3);
		allFX.SetActive(true);
	}
	
	/// <summary>
	/// Stopping first makes an effect that is still running restart from the beginning.
	/// </summary>
	void PlayStartParticle(){
		if(startParticle.isPlaying){
			startParticle.Stop();
		}
		startParticle.Play();
	}
	
	void FillSpriteFinish(){
		if(titleParticle.isPlaying){
			titleParticle.Stop();
		}
		titleParticle.Play();
	}
	
	/// <summary>
	/// Only starts the fill animation; the title particle plays later from FillSpriteFinish, once
	/// the fill completes.
	/// </summary>
	void PlayTitleParticleBefore(){
		playFillSprite.Play();
	}
	
	void PlayTitleParticle2(){
		if(titleParticle2.isPlaying){
			titleParticle2.Stop();
		}
		titleParticle2.Play();
	}
	
	/// <summary>
	/// Blocked at guide step 7, where the storage button is the highlighted one. Each new run
	/// starts with no chosen items, mode 0 and zeroed spend counters.
	/// </summary>
	public void GoReady(){
		if(PlayerData.guideNo < 4 && PlayerData.Instance.dialogNo == 7){
			return;
		}
		PlayerData.Instance.useDaoju.Clear();
		PlayerData.Instance.GameMode = 0;
		panel_menu.SetActive(false);
		panel_ready.SetActive(true);
		PlayerData.spendGem = 0;
		PlayerData.spendMoney = 0;
	}
	
	/// <summary>
	/// Blocked at guide steps 9 and 10, where the start button is the next target.
	/// </summary>
	public void GoStorage(){
		if(PlayerData.guideNo < 4){
			if(PlayerData.Instance.dialogNo == 9 || PlayerData.Instance.dialogNo == 10){
				return;
			}
		}
		panel_menu.SetActive(false);
		panel_storage.SetActive(true);
		storage2.SetActive(true);
	}
	
	/// <summary>
	/// Blocked at guide steps 7, 9 and 10; at step 13, where the rank button is highlighted, it
	/// goes through.
	/// </summary>
	public void GoRank(){
		if(PlayerData.guideNo < 4){
			if(PlayerData.Instance.dialogNo == 7){
				return;
			}
			if(PlayerData.Instance.dialogNo == 9 || PlayerData.Instance.dialogNo == 10){
				return;
			}
		}
		panel_menu.SetActive(false);
		panel_rank.SetActive(true);
	}
	
	/// <summary>
	/// Uses the same guide checks as GoRank, since both buttons are highlighted together at step
	/// 13.
	/// </summary>
	public void GoAnalyze(){
		if(PlayerData.guideNo < 4){
			if(PlayerData.Instance.dialogNo == 7){
				return;
			}
			if(PlayerData.Instance.dialogNo == 9 || PlayerData.Instance.dialogNo == 10){
				return;
			}
		}
		panel_menu.SetActive(false);
		panel_analyze.SetActive(true);
	}
	
	public void Exit(){
		Application.Quit();
	}
	
	/// <summary>
	/// Only guide step 7 blocks this button.
	/// </summary>
	public void GoChallenge(){
		if(PlayerData.guideNo < 4 && PlayerData.Instance.dialogNo == 7){
			return;
		}
		panel_menu.SetActive(false);
		panel_challenge.SetActive(true);
	}
}
