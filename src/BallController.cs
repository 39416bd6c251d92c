/*
 * Drives the player ball in a 2D level by reading the keyboard axis and on-screen button flags to
 * set its Rigidbody2D velocity, applying jumps, and reacting to the tagged objects it touches.
 * Collisions and triggers update ring, life and size state and refresh the labels found by tag in
 * Awake. A thorn costs a life and sends the ball back to the stored checkpoint after a short
 * delay. Each frame Update works out whether every ring is caught, and the gate collision reads
 * that result to load the next Map scene. When lives run out, progress is reset and an
 * interstitial ad is shown, and when that ad fails or is dismissed the GameOver scene loads.
 */
using UnityEngine;
using System.Collections;
using System;

public class BallController : MonoBehaviour {

	public float moveSpeed;
	public float maxSpeed;
	public float jumpHeigh;

	public bool isJumping;
	public bool isBiggerBall;
	public bool isOnGround;
	public bool isOnSuperGround;

	public Animator ballAnimator;


	AudioSource soundResource;

	public AudioClip RingSound;
	public AudioClip ExplosionSound;
	public AudioClip EndgameSound;
	public AudioClip LifeSound;
	public AudioClip CheckpointSound;

	/// <summary>
	/// totalRing is counted once in Awake from objects tagged ring_element. Caught rings are
	/// retagged, so the count has to be taken before any collision happens.
	/// </summary>
	int totalRing;
	int catchedRing;
	int totalLife;
	int map;

	UILabel ringLabel;
	UILabel mapLabel;
	UILabel lifeLabel;

	public Transform sightStart;
	public Transform sightEnd;
	public LayerMask waterLayer;

	bool isInWater;
	
	private SDK.Api.InterstitialAdControl interAdControl;

	/// <summary>
	/// LevelManager is polled every frame while lives stay at zero or below, so this counter lets
	/// it reset storage and show the ad only once.
	/// </summary>
	int counterAds = 0;

	// Use this for initialization
	void Awake () {
		ballAnimator.GetComponent<Animator>();
		// Each lookup throws if no object has the tag or the object lacks a UILabel, so the scene
		// must provide all three labels.
		lifeLabel = GameObject.FindGameObjectWithTag("life_label").GetComponent<UILabel>();
		ringLabel = GameObject.FindGameObjectWithTag("ring_label").GetComponent<UILabel>();
		mapLabel = GameObject.FindGameObjectWithTag("score_label").GetComponent<UILabel>();
		ballAnimator.SetBool("isExplosion", false);
		isBiggerBall = false;
		isOnGround = false;
		isOnSuperGround = false;
		isInWater = false;
		totalLife = Util.GetCurrentLife();
		map = ConstantsUnity.currentLevel;

		catchedRing = 0;
		totalRing = GameObject.FindGameObjectsWithTag("ring_element").Length;

		lifeLabel.text = totalLife.ToString();
		mapLabel.text = "Level " + map.ToString();
		ringLabel.text = catchedRing.ToString() + " / " + totalRing.ToString();
	}
	
	void Start () {
		interAdControl = new SDK.Api.InterstitialAdControl ();
		interAdControl.setAdListener ();
		interAdControl.AdOpened += new EventHandler<SDK.Api.AdListenerEventAgr> (HandleAdOpened);
		interAdControl.AdFailed += new EventHandler<SDK.Api.AdListenerEventAgr> (HandleAdFailed);
		interAdControl.AdDismissed += new EventHandler<SDK.Api.AdListenerEventAgr> (HandleAdDismissed);
		interAdControl.loadAd ("game_over");
	}

	void Update(){
		mapLabel.text = "Level " + map.ToString();
		IsCanOpenGate();
		LevelManager();
		CheckMaxLevel();
		// Jump is also public, so a UI button can call it and run the same ground checks.
		if(Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.UpArrow)){
			Jump();
		}
	}

	void CheckMaxLevel(){
		// On a first run the default is 1. The stored value only grows: with a max of 3, current
		// level 5 writes 5, while current level 2 leaves 3.
		int maxLevel = PlayerPrefs.GetInt("MaxLevel", 1);
		int currentLevel = Util.GetCurrentLevel();

		if(currentLevel >= maxLevel){
			PlayerPrefs.SetInt("MaxLevel", currentLevel);
		}
	}

	void FixedUpdate () {
		float h = Input.GetAxis("Horizontal");
		// The axis value, from -1 to 1, is scaled by maxSpeed. The vertical velocity is kept so
		// that gravity and jumps are not cancelled.
		rigidbody2D.velocity = new Vector2(h * maxSpeed, rigidbody2D.velocity.y);
		if(Mathf.Abs(rigidbody2D.velocity.x) > maxSpeed)
			rigidbody2D.velocity = new Vector2(Mathf.Sign(rigidbody2D.velocity.x) * maxSpeed, rigidbody2D.velocity.y);
		// The button flags override the keyboard speed. Mathf.Sign returns 1 for zero, so pressing
		// right from rest gives +maxSpeed.
		if(isMoveRightClick){
			rigidbody2D.velocity = new Vector2(Mathf.Sign(rigidbody2D.velocity.x) * maxSpeed, rigidbody2D.velocity.y);
		}

		if(isMoveLeftClick){
			rigidbody2D.velocity = new Vector2(-Mathf.Sign(rigidbody2D.velocity.x) * maxSpeed, rigidbody2D.velocity.y);
		}

		 // This linecast between the two sight transforms, against the "water" layer, decides
		 // isInWater on every physics step.
		 isInWater = Physics2D.Linecast (sightStart.position, sightEnd.position, 1 << LayerMask.NameToLayer ("water"));
		 if (isInWater) {
			jumpHeigh = 0; 
		}

		 // A bigger ball in water gets a negative gravity scale, so it drifts upward.
		 if (isInWater && isBiggerBall) {
			Debug.Log (isInWater.ToString());
			rigidbody2D.gravityScale = -0.2f;
		} 

		if (!isInWater) {
			rigidbody2D.gravityScale = 0.25f;
			jumpHeigh = 85;
		} 

		// This last if/else sets jumpHeigh on every step, so its value is the one Jump sees. That
		// value is 0 when the ball is on ground and rising with no horizontal motion, and 80
		// otherwise.
		if (isOnGround && rigidbody2D.velocity.y > 0 && rigidbody2D.velocity.x == 0) {
			moveSpeed = 0;
			jumpHeigh = 0;
		} else {
			moveSpeed = 0.015f;
			jumpHeigh = 80;
		}
	}

	void LevelManager(){
		if(totalLife <= 0 && counterAds == 0){
			counterAds++;

			Util.SetScoreToStorage(0);
			Util.SetCurrentLife(3);
			Util.SetLevelToStorage(ConstantsUnity.currentLevel);
				interAdControl.showAd("game_over");
		
		}
	}

	public void Jump(){
		// A bigger ball adds 12, for example 80 becomes 92. Landing on "super_ground" does not
		// clear isOnGround, so a super-ground push of +10 can stack with a ground jump in the same
		// call.
		if(!isBiggerBall && isOnGround){
			rigidbody2D.AddForce(new Vector2(rigidbody2D.velocity.x, jumpHeigh));
			isOnGround = false;
		}

		if(isBiggerBall && isOnGround){
			rigidbody2D.AddForce(new Vector2(rigidbody2D.velocity.x, jumpHeigh + 12));
			isOnGround = false;
		}

		if(isOnSuperGround){		
			rigidbody2D.AddForce(new Vector2(rigidbody2D.velocity.x, jumpHeigh + 10));
			isOnSuperGround = false;
		}
	}
    	

	void OnCollisionEnter2D(Collision2D col){
		if(col.gameObject.tag.Equals("pumper_element") && !isBiggerBall){
			// The same 1.35 factor is used for pumping and deflating, so one of each restores the
			// original scale. The isBiggerBall checks stop repeated pumps from compounding.
			transform.localScale *= 1.35f;
			isBiggerBall = true;
		}

		if(col.gameObject.tag.Equals("deflater_element") && isBiggerBall){
			transform.localScale /= 1.35f;
			isBiggerBall = false;
		}

		if(col.gameObject.tag.Equals("ring_element")){
			AudioSource.PlayClipAtPoint(RingSound, transform.position);
			catchedRing++;
			lifeLabel.text = totalLife.ToString();
			ringLabel.text = catchedRing.ToString() + " / " + totalRing.ToString();
			// Retagging the ring stops later contacts from counting it again, while the object
			// stays in the scene.
			col.gameObject.tag = "Untagged";
		}

		if(col.gameObject.tag.Equals("dyn_thorn_element") || col.gameObject.tag.Equals("thorn_element")){
			if(isBiggerBall){
				transform.localScale /= 1.35f;
				isBiggerBall = false;
			} else {
				isBiggerBall = false;
			}

			// Only the first thorn hit while isExplosion is false costs a life. The flag stays
			// true until WaitAnimationDie clears it 0.5 s later, so further contacts during the
			// animation take no extra lives.
			if(!(ballAnimator.GetBool("isExplosion"))){
				totalLife--;
				AudioSource.PlayClipAtPoint(ExplosionSound, transform.position);
			}

			// This runs on every thorn contact, so each contact starts its own coroutine that
			// moves the ball back to the checkpoint.
			ballAnimator.SetBool("isExplosion", true);
			StartCoroutine(WaitAnimationDie());
			lifeLabel.text = totalLife.ToString();
			ringLabel.text = catchedRing.ToString() + " / " + totalRing.ToString();
		}

		if(col.gameObject.tag.Equals("grounds")){
			isOnGround = true;
			isOnSuperGround = false;
		}

		if(col.gameObject.tag.Equals("super_ground")){
			isOnSuperGround = true;	
		}

		if(col.gameObject.tag.Equals("deflater_element")){
			isOnGround = true;
		}

		if(col.gameObject.tag.Equals("gate_element")){
			// The flag is refreshed each frame by IsCanOpenGate from the ring counts.
			if (ConstantsUnity.IsCanOpenGate) {

				// The static level is raised and saved along with the current lives. The scene
				// name is then built from the level read back through Util, for example level 5
				// gives "Map5".
				ConstantsUnity.currentLevel += 1;

				Util.SetCurrentToStorage(ConstantsUnity.currentLevel);
				Util.SetCurrentLife(totalLife);

				string mapName = "Map" + Util.GetCurrentLevel().ToString();
				Application.LoadLevel(mapName);
				mapLabel.text = "Level " + Util.GetCurrentLevel().ToString();
			}
		}

	}


	void OnTriggerEnter2D(Collider2D col){
		if(col.gameObject.tag.Equals("life_element")){
			AudioSource.PlayClipAtPoint(LifeSound, transform.position);
			totalLife++;
			lifeLabel.text = totalLife.ToString();
			ringLabel.text = catchedRing.ToString() + " / " + totalRing.ToString();
			Destroy(col.gameObject);
		}

		if(col.gameObject.tag.Equals("checkpoint_element")){
			AudioSource.PlayClipAtPoint(CheckpointSound, transform.position);
			ConstantsUnity.checkpointPosition = col.transform.position;
			Destroy(col.gameObject);
		}

		// Any trigger without the water tag clears isInWater, and the next physics step recomputes
		// it from the linecast.
		if(col.gameObject.tag.Equals("water")){
			isInWater = true;
		}else{
			isInWater = false;
		}


	}

	IEnumerator WaitAnimationDie ()
	{
		yield return new WaitForSeconds (0.5f);
		// checkpointPosition is a static field, so it keeps its value across scene loads.
		transform.position = ConstantsUnity.checkpointPosition;
		ballAnimator.SetBool("isExplosion", false);
	}

	IEnumerator LoadGameOver ()
	{
		yield return new WaitForSeconds (0.5f);
		Application.LoadLevel("GameOver");
	}

	void IsCanOpenGate ()
	{
		// If catchedRing ever exceeded totalRing, neither check would match and the flag would
		// keep its previous value.
		if ((totalRing - catchedRing) > 0) {
			ConstantsUnity.IsCanOpenGate = false;
		}

		if ((totalRing - catchedRing) == 0) {
			ConstantsUnity.IsCanOpenGate = true;
		}
	}

	/// <summary>
	/// These button handlers set flags that FixedUpdate reads. The matching release handler must be
	/// called, or movement continues.
	/// </summary>
	public void OnClickRightButton(){
		isMoveRightClick = true;
	}

	public void OnReleaserightButton(){
		isMoveRightClick = false;
	}

	public void OnClickLeftButton(){
		isMoveLeftClick = true;
	}

	public void OnReleaseLeftButton(){
		isMoveLeftClick = false;
	}

	bool isMoveRightClick;
	bool isMoveLeftClick;

	/// <summary>
	/// Draws the water linecast in the Scene view so the sight points can be placed.
	/// </summary>
	void OnDrawGizmos(){
		Gizmos.color = Color.magenta;
		Gizmos.DrawLine(sightStart.position, sightEnd.position);
	}

	public void HandleAdOpened (object sender, SDK.Api.AdListenerEventAgr args)
	{
	}
	
	public void HandleAdFailed (object sender, SDK.Api.AdListenerEventAgr args) {
		// When the game_over ad fails or is dismissed, the GameOver scene loads 0.5 s later.
		if (args.param == "game_over") {
			StartCoroutine(LoadGameOver ());
		}
	}
	
	public void HandleAdDismissed (object sender, SDK.Api.AdListenerEventAgr args) {
		if (args.param == "game_over") {
			StartCoroutine(LoadGameOver ());
		}
	}
}
