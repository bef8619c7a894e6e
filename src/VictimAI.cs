using UnityEngine;
using UnityEngine.UI;

// Controls the behavior state of animals and humans
public class VictimAI: MonoBehaviour{
  
  public enum VictimType {
      None,
      Sheep,
      Ram,
      Deer,
      Panther,
      Leopard,
      Sabertooth,
      Spider,
      Engineer,
      
       Gunner,
        Infantry,
        Medic,
        Officer,
        Scout,
        Sniper,
        Human,
        Rocketeer,
        Boss
  }

  private GameObject ads;

  [SerializeField]
  private GameObject _hightlightCircle;

  private enum VictimState {
    Idle,
    Walking,
    Running,
    Attacking
  }

  public float attackAnimSpeed = 1.0f;
  public float runAnimSpeed = 0.55f;

  private CharacterController controller;

  public AnimationClip idleAnimation;
  public AnimationClip walkAnimation;
  public AnimationClip runAnimation;
  public AnimationClip attackAnimation;
  public AnimationClip deathAnimation;

  public VictimType victimType = VictimType.None;
  public int awardedPoints = 730;
  public int awardedXp = 100;

  public bool canAttack = false;
  public bool showOnMap = true;


  private bool fallDown = true;
  public float scareDistance = 10.0f;
  private float runAwayDelta = 10f;
  private float straightRunAngle = 15.0f;
  private float suddenTurnDistance = 5.0f;

  public float attack = 10f;                // damage points dealt
  public float hitDistance = 4f;            // max distance when attack can be performed
  public float playerHealthReward = 15.0f;  // kill reward

  private float rotateDelta = 90.0f;        // type of random turns when victim is walking      
  private bool enabledAI = false;

  private VictimState state;
  public float walkSpeed = 5.0f;
  public float runSpeed = 8.5f;

  private float idleTime = 5.0f;
  private float walkTime = 3.0f;
  private float timeLeft = 0.0f;

  private bool isRunningAway = false;
  public  float maxHealth = 100f;
  private bool isAlive = true;
  private enum MarkerType{
    TYPE_NORMAL=0,
    TYPE_QUEST=1
  }
  private MarkerType markerType = MarkerType.TYPE_NORMAL;

  private GameObject player;

  private float height;
  private float radius;

  private RectTransform mapBg;
  private Image marker;
  const float mapRadius = 90f;
  const float radarDistance = 150f;

  private LabelsController _lc;
  private float health;

  public delegate QuestManager.QuestType CurrentQuestType();
  public static event CurrentQuestType currenQuestType;

  public delegate VictimType CurrentVictimType();
  public static event CurrentVictimType currenVictimType;

  public delegate void UpdVictimBarActtion(GameObject o);
  public static event UpdVictimBarActtion updVictimBar;

  public delegate void IncPlayerScore(int ammount);
  public static event IncPlayerScore incScore;

  public delegate void IncPlayerXp(int ammount);
  public static event IncPlayerXp incXp;

  public delegate void CheckQuestKill(VictimType type);
  public static event CheckQuestKill checkQuestKill;

  public bool IsAlive(){
    return isAlive;
  }

  public float getMaxHealth(){
    return maxHealth;
  }

  public float getHealth(){
    return health;
  }

  // Called when the victim gets damage
  public void takeDamage(float damage){
    // Health is clamped at 0 because checkDeath compares it to exactly 0.
    health -= damage;
    _lc.showDamageDealt((int)damage, transform.position);
    if(health < 0){
      health = 0;
    }
    updVictimBar(gameObject);
  }

  /// <summary>
  /// The offset runs from victim to player, so a positive dot with the player's forward means the
  /// victim is behind the player.
  /// </summary>
  private static bool isVictimBehind(Transform player, Transform victim){
    return Vector3.Dot (player.transform.forward,player.position - victim.position) > 0;
  }

  private static bool isVictimRight(Transform player, Transform victim){
    return Vector3.Dot (player.transform.right, player.position - victim.position) < 0;
  }

  public float getHitDistance()
  {
    return hitDistance;
  }

  public void showCircle()
  {
    if (_hightlightCircle)
    {
      _hightlightCircle.SetActive(true);
    }
  }

  public void hideCircle()
  {
    if (_hightlightCircle)
    {
      _hightlightCircle.SetActive(false);
    }
  }


  // Use this for initialization
  void Start () {
    controller = GetComponent<CharacterController>();
    _lc = FindObjectOfType<LabelsController>();
    ads = GameObject.Find("Ads");

    // animation speed scaling to make it realistic
    GetComponent<Animation>()[runAnimation.name].speed = runAnimSpeed;

    if (attackAnimation){
      GetComponent<Animation>()[attackAnimation.name].speed = attackAnimSpeed;
    }

    health = maxHealth;

    state = VictimState.Idle;

    // Walk time is 3 to 7 loops of the walk clip and idle time is 7 to 14 seconds; the int
    // Random.Range excludes the upper bound.
    walkTime = walkAnimation.length * Random.Range(3, 8);
    idleTime = Random.Range(7, 15);
    timeLeft = idleTime;

    player = GameObject.FindGameObjectWithTag("Player");

    height = controller.height;
    radius = controller.radius;
    mapBg = GameObject.Find("mapBg").GetComponent<RectTransform>();

    if (victimType == VictimType.Boss){
      marker = (Image)Instantiate(Resources.Load("questIcon", typeof(Image)));
    }else{
      marker = (Image)Instantiate(Resources.Load("VicMarkerPrefab", typeof(Image)));
    }

    marker.transform.SetParent(mapBg);
    marker.transform.localPosition = new Vector3(0f,0f,0f);
    marker.gameObject.SetActive(false);
  }

  // Load regular animal/human icon
  private void loadRegularMarker(){
    Destroy(marker.gameObject);
    marker = (Image)Instantiate(Resources.Load("VicMarkerPrefab", typeof(Image)));

    marker.transform.SetParent(mapBg);
    marker.transform.localPosition = new Vector3(0f,0f,0f);
    marker.gameObject.SetActive(false);
  }

  // Load quest icon
  private void loadQuestMarker(){
    Destroy(marker.gameObject);
    marker = (Image)Instantiate(Resources.Load("QuestAnimalMarker", typeof(Image)));

    marker.transform.SetParent(mapBg);
    marker.transform.localPosition = new Vector3(0f,0f,0f);
    marker.gameObject.SetActive(false);
  }

  // Change to idle state
  void switchToIdle() {
      state = VictimState.Idle;
      timeLeft = idleTime;    
  }

  // Change to walk state
  void switchTowalk() {
      state = VictimState.Walking;
      timeLeft = walkTime;

      float angle = Random.Range(-rotateDelta, rotateDelta);
      transform.Rotate(0,angle,0);
  }
    
  // Update state time
  void updateTimer(){
      timeLeft -= Time.deltaTime;
  }

  // This method changes animal's state
  void changeBehavior(){
    // Timed idle/walk switching is suspended while the victim is fleeing; checkIfRuningAway then
    // decides the state.
    if (timeLeft <= 0.0f && !isRunningAway) {        
      if(state == VictimState.Idle) {
        switchTowalk();          
      } else {          
        switchToIdle();        
      }
    }
  }

  // Check if victim is running away from the player
  void checkIfRuningAway(){
    float distance = Vector3.Distance (transform.position, MainCharController.playerPos);
    MainCharController playerController = (MainCharController)player.GetComponent(typeof(MainCharController));
    if (playerController.IsAlive ()) {      
      if (canAttack) {
        if(distance < scareDistance) {
            state = VictimState.Attacking;
        }
        else {
            if(state == VictimState.Attacking) {
                switchTowalk();
            }
        }
      } else {
        // Once fleeing, the victim keeps running until it is scareDistance + runAwayDelta away (20
        // units by default), which stops it flipping between states at the edge of the scare
        // radius.
        if(distance < scareDistance || (isRunningAway && distance < (scareDistance + runAwayDelta))) {
          state = VictimState.Running;          
        } else {
          if(state == VictimState.Running) {
              switchTowalk(); 
              isRunningAway = false;
          }
        }
      }
    } else {
      // When the player is dead, fleeing victims go back to walking, and attackers do so once
      // their attack animation ends.
      if (isRunningAway) {
        switchTowalk ();
        isRunningAway = false;
      } else {
        if (state == VictimState.Attacking) {
          if (!GetComponent<Animation> ().IsPlaying (attackAnimation.name)) {
            switchTowalk ();
          }
        }
      }
    } 
  }

  // Build run direction if angle between vectors is too straight
  // Or if the victim is behind us
  Vector3 getPerpendicularRunDir(){
    // Direction that animal is locking at
    Vector3 victimDirection = transform.forward;
    // Direction that we are looking at
    Vector3 playerDirection = player.transform.forward;
    // This is our normal to victim's flank
    Vector3 bitangent = transform.TransformDirection(Vector3.up);
    // This is a new flank vector that animal should run
    // And this flank is always looking to the right side of the player
    // So animal should always turn right
    Vector3 newFlank;

    // Which side the victim is on picks the cross-product order, so the resulting flank always
    // points to the player's right whichever side the victim stands on.
    if (isVictimRight (player.transform, transform)) {
      newFlank = Vector3.Cross (bitangent, playerDirection);
    } else {
      newFlank = Vector3.Cross (playerDirection, bitangent);
    }
    // Lerping by deltaTime/3 turns the victim toward the flank over several frames instead of
    // snapping; at 60 fps each frame moves about 0.0056 of the way.
    return Vector3.Lerp (victimDirection, newFlank, Time.deltaTime / 3f);
  }

  // Returns distance from player to victim
  public float getDiatanceToPlayer(){
    return Vector3.Distance (transform.position, MainCharController.playerPos);
  }

  // Called when dead
  private void checkDeath(){
    // Health is clamped to exactly 0 in takeDamage, so the equality test holds after a kill;
    // isAlive flips to false at the end, so rewards and the ad logic run only once.
    if (health == 0 && isAlive) {      
      // Do some stuff before death
      MainCharController playerController = (MainCharController) player.GetComponent (typeof(MainCharController));   
      playerController.increaseHealth(playerHealthReward);
       // Reward player for kill
       Debug.Log(playerController);

       
       // These static events are invoked without a null check, so at least one subscriber must be
       // registered before any victim dies.
       incScore(awardedPoints);
       incXp(awardedXp);

       
		// The kill counter and the ad threshold persist in PlayerPrefs across sessions; a missing
		// key reads as 0, so on the first kill killCount is 1 and 1 >= 0 shows an ad immediately.
		int killCount = PlayerPrefs.GetInt("killedEnemiiies")+1;
        PlayerPrefs.SetInt("killedEnemiiies", killCount);

		int UnityVsStart = PlayerPrefs.GetInt("UniOrStar");
		int killTillAd = PlayerPrefs.GetInt("killTillAd");
		
		Debug.Log(killCount+"/"+killTillAd);
		
        if (killCount >= killTillAd){
            Debug.Log("WERBUNG");
			if(UnityVsStart == 0)
			{
				Debug.Log("UNITY");
				ads.GetComponent<UniAd>().ShowAdSkip();
			}else{
				Debug.Log("STARTAPP");
				ads.GetComponent<StartAppAd>().ShowInter();
			}
		
		
			// The next threshold is 3, 4 or 5 kills, since Random.Range with ints excludes the
			// upper bound.
			killTillAd = Random.Range (3, 6);
			
			PlayerPrefs.SetInt("killTillAd", killTillAd);
			
			
			
			PlayerPrefs.SetInt("killedEnemiiies", 0);
			
			// UniOrStar alternates between 0 and 1 after each shown ad, so the two providers take
			// turns.
			if(UnityVsStart == 0)
			{
				UnityVsStart = 1;
			}else{
				UnityVsStart = 0;
			}
			
			PlayerPrefs.SetInt("UniOrStar", UnityVsStart);
        } else {
          // A boss kill below the threshold still shows an ad and flips the provider, but it
          // leaves the kill counter and the threshold unchanged.
          if (victimType == VictimType.Boss){
            Debug.Log("WERBUNG");
                if(UnityVsStart == 0)
                {
                    Debug.Log("UNITY");
                    ads.GetComponent<UniAd>().ShowAdSkip();
                }else{
                    Debug.Log("STARTAPP");
                    ads.GetComponent<StartAppAd>().ShowInter();
                }

                if(UnityVsStart == 0)
                {
                    UnityVsStart = 1;
                }else{
                    UnityVsStart = 0;
                }

                PlayerPrefs.SetInt("UniOrStar", UnityVsStart);
          }
        }

       checkQuestKill (victimType);

       GetComponent<Animator>().SetTrigger("Dead");
       // Disable character controller so victim will lay on the terrain
       // The CharacterController is destroyed so the body stops colliding and can sink; Update
       // then reads height and radius from fields cached in Start, not from the controller.
       Destroy (controller);

       Destroy (marker.gameObject);       

       isAlive = false;
    }
  }

  // Handle how victim is running away from the player
  // Originally victim tries to run away straight but if it is to straight victim will turn
  // Perpendicularly to it's forward direction but to the right side of the player
  void handleRunningState(){
    // Direction that animal is locking at
    Vector3 victimDirection = transform.forward;
    // Direction that we are looking at
    Vector3 playerDirection = player.transform.forward;
    // This is direction where we should rotate our animal
    // it could be smoothly rotated or sudden
    Vector3 direction = transform.forward;
    
    float angle = Vector3.Angle(victimDirection, playerDirection);
    bool isBehind = isVictimBehind(player.transform, transform);    

    if (isBehind) {
       direction = getPerpendicularRunDir ();
    } else {
      // When the victim faces nearly the same way as the player (within 15 degrees) and is in
      // front of the player, it keeps running roughly straight, easing toward the player's
      // direction.
      if (angle <= straightRunAngle) {
           direction = Vector3.Lerp(victimDirection, playerDirection, Time.deltaTime / 2f);
      } else {
          direction = getPerpendicularRunDir ();
      }
    }
    
    // If victim is near player it should turn away sudddenly
    float distance = Vector3.Distance (transform.position, MainCharController.playerPos);
    // Within 5 units the flank direction overrides the straight run.
    if (distance < suddenTurnDistance) {
        direction = getPerpendicularRunDir();
    }


    // A bit of hachk or normals incorrect caculating
    // This code make victim run away exactly in the same direction as we do at the first time
    if (!isRunningAway) {
      // On the first running frame the victim takes the player's facing, so it flees straight
      // ahead of the player before any steering applies.
      isRunningAway = true;
      direction = playerDirection;
    } 

    transform.forward = direction;
    controller.SimpleMove(transform.forward * runSpeed);        

    if (!GetComponent<Animation>().IsPlaying(runAnimation.name)) {
        GetComponent<Animator>().SetBool("Walk", false);
        GetComponent<Animator>().SetBool("Run", true);
    }
  }

  // Check map - change markers, compute marker position
  void checkMap(){
    // The marker prefab is swapped only when the quest target type changes, and markerType records
    // which prefab is loaded, so Resources.Load does not run every frame.
    if (currenVictimType() == victimType && markerType != MarkerType.TYPE_QUEST) {
      markerType = MarkerType.TYPE_QUEST;
      loadQuestMarker();
    }
    if (currenVictimType() != victimType && markerType == MarkerType.TYPE_QUEST) {
      markerType = MarkerType.TYPE_NORMAL;
      loadRegularMarker();
    }  

    float dist = getDiatanceToPlayer();
    float rad = radarDistance;

    // Bosses and current quest targets stay on the radar beyond 150 units; rad grows to the
    // distance itself, so such markers sit on the map rim.
    if (victimType == VictimType.Boss || currenVictimType() == victimType) {
      if (dist >= radarDistance) {
        rad = dist;
      }
    }

    if (currenVictimType () == victimType && dist >= radarDistance) {
      float distance = (dist - radarDistance);
      if (distance > 500f) {
        distance = 500f;
      }
      // Alpha fades with the distance past the radar range: at 250 units the excess is 100, p =
      // 0.8, alpha 0.95; at 650 or more p = 0, leaving a floor alpha of 0.15.
      float p = 1.0f-(distance / 500f);      
      marker.color = new Color(1f, 1f, 1f, p + 0.15f);
    }

    if (dist <= rad){
      marker.gameObject.SetActive(true);
      Vector3 pos = this.transform.position - player.transform.position;
      // World x/z are mapped to map x/y, and the distance is scaled so radarDistance lands on
      // mapRadius: 75 units out puts the marker 45 px from the center.
      Vector3 dir = new Vector3(pos.x, pos.z, 0f);
      dir.Normalize();
      float p = dist / rad;
      p *= mapRadius;

      dir *= p;
      marker.transform.localPosition = dir;                  
    }else{
      marker.gameObject.SetActive(false);
    }        
  }

  void Update () {
    if(!MainCameraScript.isGameRunning){
      return;
    }

  	checkDeath ();
    if (!isAlive) {
      // The corpse sinks 0.01 units per frame once the death animation has finished; when it is
      // fully below ground (y < -(height + radius)) the object is removed after 5 seconds. Destroy
      // keeps being requested every frame until then.
      if (transform.position.y < -(height + radius)) {
        Destroy (gameObject, 5.0f);
      } else {
        if (!GetComponent<Animation> ().IsPlaying (deathAnimation.name)) {
          transform.Translate (new Vector3 (0, -0.01f, 0), Space.World);
        } 
      }
      return;
    }

    if (showOnMap) {
      checkMap ();
    }

    float distance = getDiatanceToPlayer ();
    // Victims farther than 120 units skip all AI work but still update their map marker above.
    if(distance > 120f) {
      return;
    }

    // The AI stays off until the player first enters this object's trigger collider, so distant
    // victims stay idle.
    if (enabledAI) {
      updateTimer ();
      changeBehavior ();
      checkIfRuningAway ();

      switch (state) {
        case VictimState.Idle:
          if (!GetComponent<Animation>().isPlaying) {
          }        
          break;
        case VictimState.Walking:
          controller.SimpleMove(transform.forward * walkSpeed);        

          if (!GetComponent<Animation>().IsPlaying(walkAnimation.name)) {            
              GetComponent<Animator>().SetBool("Run", false);
              GetComponent<Animator>().SetBool("Walk", true);
          }
          break;

        case VictimState.Running:
          handleRunningState();
          break;

        case VictimState.Attacking:
          Vector3 direction = player.transform.position - transform.position;
          float playerDistance = Vector3.Distance (transform.position, MainCharController.playerPos);
          if (playerDistance < hitDistance) {            
              // Damage is dealt only when a new Attack state starts, so each attack animation
              // deals damage once instead of once per frame.
              if (!GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0).IsName ("Attack")) {
                  GetComponent<Animator> ().SetTrigger ("Attack");
                  MainCharController mcc = player.GetComponent<MainCharController> ();
                  mcc.takeDamage (attack);
              } 
          } else {
            if (!GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0).IsName ("Attack")) {
              transform.forward = Vector3.Lerp (transform.forward, direction, Time.deltaTime);
              controller.SimpleMove (transform.forward * runSpeed);        

              if (!GetComponent<Animation> ().IsPlaying (runAnimation.name)) {
                GetComponent<Animator>().SetBool("Walk", false);
                GetComponent<Animator>().SetBool("Run", true);
              }
            }
          }
          transform.LookAt (player.transform);
          break;

        default:
          break;
      }

    } 
    
  }


  void OnDestroy(){
    GetComponent<Animation>().Stop();
  }

  void OnTriggerEnter(Collider other){
    if(other.gameObject.tag == "Player"){
      enabledAI = true;
    }
   }

}
