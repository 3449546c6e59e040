/*
 * Configures and animates one platform placed on a circle of radius 3 around its parent's origin,
 * at a chosen depth along z. The owning GameController calls Setup for each use. The first Setup
 * runs _Start once, which caches the authored poses of the star, spot and shooter children and
 * keeps the game and app controller references. After that, the owner calls _Update each frame to
 * cycle shooter and checker colors, spin the star and swing moving platforms along the circle.
 * Coroutines animate events (fade, shooter launch, star growth, revive) and some call back into
 * the GameController; _Recycle stops a running fade and calls gameObject.Recycle() at most once
 * per Setup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using Object = UnityEngine.Object;


public class PlatformController : MonoBehaviour
{
    /// <summary>
    /// Scale passed to Setup for the inner platform's x and z axes; Revive keeps updating it to the
    /// animated x scale, so GetPlatformScale follows that animation.
    /// </summary>
    private float platScale;

    public bool isChecker;
    /// <summary>
    /// Enumerator last started by Fade, kept so _Recycle can stop it; a second Fade call replaces
    /// the reference, so only the newest fade can be stopped.
    /// </summary>
    IEnumerator fadeCoroutine;

    private GameController gameController;
    private AppController appController;

    [SerializeField] private Transform platformTransform = null;
    [SerializeField] private Transform platformInner     = null;

    [SerializeField] private GameObject    checkerObject  = null;
    [SerializeField] private MeshRenderer  outerRenderer  = null;
    [SerializeField] private MeshRenderer  innerRenderer  = null;
    [SerializeField] private MeshRenderer  bubbleRenderer = null;
    [SerializeField] private ParticleSystem snakeParticles = null;

    [SerializeField] private ParticleSystem[] explosionParticles = null;
    [SerializeField] private ParticleSystem[] checkerParticles = null;
    [SerializeField] private Color[] outerColors                 = null;
    [SerializeField] private Color[] innerColors                 = null;

    /// <summary>
    /// Copied only inside _Start, and _Start runs only on the first Setup, so later Setup calls
    /// cannot change this flag.
    /// </summary>
    private bool LEVELING_ENABLED;

    public bool completed;

    [SerializeField] private GameObject starObject = null;
    Vector3                             starInitialPos;
    Vector3                             starInitialScale;

    [SerializeField] private GameObject spotObject = null;
    Vector3                             spotInitialPos;
    Vector3                             spotInitialScale;

    private float startTimeOffset;
    private float startAngle;
    private float movingAngleRange;

    [SerializeField] private GameObject shooterObject     = null;
    [SerializeField] private GameObject shooterRodObject  = null;
    [SerializeField] private GameObject shooterBubbleObject  = null;
    [SerializeField] private float      shooterChangeColorDuration;
    [SerializeField] private Color[]    shooterColors;
    /// <summary>
    /// Index and countdown shared by the shooter color cycle and the checker color cycle in
    /// _Update; Setup resets both.
    /// </summary>
    private                  int        shooterColorIndex;
    private                  float      shooterChangeColorTimer;

    Vector3 shooterInitialPosition;

    [SerializeField] private TextMesh plusText      = null;
    [SerializeField] private TextMesh wonderfulText = null;
    [SerializeField] private Color    plusTextPinkColor;

    [SerializeField] private Animation bubbleAnim   = null;
    [SerializeField] private Animation plusTextAnim = null;
    [SerializeField] private Animation platAnim     = null;

    /// <summary>
    /// Set by _Start and never cleared, which keeps the color swap and the pose caching from
    /// running again when the object is reused.
    /// </summary>
    protected bool started;
    protected bool recycled;

    protected bool exploded;

    protected bool shooterEnabled;

    protected bool starEnabled;
    protected bool starCollected;
    protected bool spotEnabled;

    protected bool movingPlatform;

    /// <summary>
    /// Oscillation rate used by _Update, chosen piecewise from leveledChallengeNumber. Up to 10 it
    /// is always 0.1, because both ends are equal. From 11 to 31 it runs from 0.15 to 0.25; for
    /// example, 20 gives (20-10)/21 ≈ 0.476, so about 0.198. From 32 to 50 it runs from about 0.258
    /// to 0.4. Above 50 it stays at 0.4.
    /// </summary>
    private float movingSpeed
    {
        get
        {
            if(appController.leveledChallengeNumber <= 10)
            {
				float leveledMovingSpeedMin = 0.1f;
				float leveledMovingSpeedMax = 0.1f;
                return Mathf.Lerp(leveledMovingSpeedMin, leveledMovingSpeedMax, (appController.leveledChallengeNumber / 10f));
            }
            else if(appController.leveledChallengeNumber > 10 && appController.leveledChallengeNumber <= 31)
            {
		        float leveledMovingSpeedMin = 0.15f;
				float leveledMovingSpeedMax = 0.25f;
                return Mathf.Lerp(leveledMovingSpeedMin, leveledMovingSpeedMax, ((appController.leveledChallengeNumber - 10) / 21f));
            }
            else if(appController.leveledChallengeNumber > 31 && appController.leveledChallengeNumber <= 50)
            {
                float leveledMovingSpeedMin = 0.25f;
				float leveledMovingSpeedMax = 0.4f;
                return Mathf.Lerp(leveledMovingSpeedMin, leveledMovingSpeedMax, ((appController.leveledChallengeNumber - 31) / 19f));
            }
            return 0.4f;
        }
    }

    /// <summary>
    /// Guarded by recycled so repeated calls do nothing until Setup clears the flag again; the fade
    /// is stopped first so it cannot keep moving the object or call FinishFadePlatform after it is
    /// recycled.
    /// </summary>
    public void _Recycle()
    {
        if(!recycled)
        {
            if(fadeCoroutine != null)
            {
                StopCoroutine(fadeCoroutine);
            }
            gameObject.Recycle();
        }
        recycled = true;
    }

    public float GetZPos()
    {
        return transform.position.z;
    }

    public float GetY()
    {
        return transform.position.y;
    }

    /// <summary>
    /// Reads the root object's local z rotation shifted by -90, matching the angle + 90 convention
    /// that Setup and SetPosForAngle apply to the visual child.
    /// </summary>
    public float GetZRotation()
    {
        return transform.localEulerAngles.z - 90f;
    }

    public Vector3 GetPos()
    {
        return transform.position;
    }

    public Vector3 GetLocalPos()
    {
        return transform.localPosition;
    }

    public void SetLocalPos(Vector3 localPos)
    {
        transform.localPosition = localPos;
    }

    /// <summary>
    /// Indexes innerColors directly, after any swap made in _Start, so colorIndex must be within
    /// the array.
    /// </summary>
    public Color GetInnerColor(int colorIndex)
    {
        return innerColors[colorIndex];
    }

    public bool GetSpotEnabled()
    {
        return spotEnabled;
    }

    public bool GetMovingEnabled()
    {
        return movingPlatform;
    }

    public bool GetShooterEnabled()
    {
        return shooterEnabled;
    }

    public float GetPlatformScale()
    {
        return platScale;
    }

    /// <summary>
    /// Replaces the serialized references with children found by path; Setup, SetPosForAngle and
    /// SetVerticalScale all depend on these children existing.
    /// </summary>
    void Awake()
    {
        platformTransform = transform.Find("plat visual");
        platformInner = transform.Find("plat visual/inner");
    }
    /// <summary>
    /// One-time initialization called from Setup. innerColors needs at least two entries. Because
    /// the swap of entries 0 and 1 flips them each time it runs, it relies on running only once.
    /// </summary>
    public virtual void _Start(GameController gc, AppController ac, bool RED, bool LEVELING_ENABLED)
    {
        // SWAP COLORS IF NOT IN RED
        if(!RED)
        {
            Color col = innerColors[0];
            Color altCol = innerColors[1];
            innerColors[0] = altCol;
            innerColors[1] = col;
        }

        this.LEVELING_ENABLED = LEVELING_ENABLED;

        // The shooter, star and spot must still be at their authored poses here, since these
        // cached values are the reset points Setup restores before it applies random offsets;
        // without them the offsets would build up across reuses.
        shooterInitialPosition = shooterObject.transform.localPosition;

        starInitialPos = starObject.transform.localPosition;
        starInitialScale = starObject.transform.localScale;

        spotInitialPos = spotObject.transform.localPosition;
        spotInitialScale = spotObject.transform.localScale;

        gameController = gc;
        appController = ac;

        started = true;
    }

    /// <summary>
    /// Per-frame step driven by the owner rather than by Unity's Update. When the timer drops below
    /// zero, the color index advances and wraps; with 3 colors, index 2 goes to 3 and then back to
    /// 0.
    /// </summary>
    public void _Update()
    {
        if(shooterEnabled)
        {
            shooterChangeColorTimer -= Time.deltaTime;
            if(shooterChangeColorTimer < 0f)
            {
                shooterColorIndex++;
                if(shooterColorIndex >= shooterColors.Length)
                {
                    shooterColorIndex = 0;
                }

                shooterObject.GetComponent<MeshRenderer>().material.color = shooterColors[shooterColorIndex];

                shooterChangeColorTimer = shooterChangeColorDuration;
            }
            
            // PingPong over length 1 with time scaled by 3 makes the bubble swell between 1.5 and
            // 2.5, completing an up-and-down cycle every 2/3 s.
            float bubbleScale = 1.5f + Mathf.PingPong(Time.time * 3f, 1f);
            shooterBubbleObject.transform.localScale = Vector3.one * bubbleScale;
        }

        // SHOOTER CHECKERS
        if(LEVELING_ENABLED && checkerObject != null && checkerObject.active && !completed)
        {
            shooterChangeColorTimer -= Time.deltaTime;
            if(shooterChangeColorTimer < 0f)
            {
                shooterColorIndex++;
                if(shooterColorIndex >= shooterColors.Length)
                {
                    shooterColorIndex = 0;
                }

                innerRenderer.material.color = shooterColors[shooterColorIndex];

                shooterChangeColorTimer = shooterChangeColorDuration;
            }
        }

        if(starEnabled)
        {
            // The rotation is in degrees per call; a collected star (set by GrowStar) turns four
            // times as fast.
            float starRotSpeed = starCollected ? 4f : 1f;
            starObject.transform.Rotate(Vector3.up, starRotSpeed);
        }

        if(movingPlatform)
        {
            // startTimeOffset keeps moving platforms out of step with each other. With startAngle
            // 90 and a range of 60, a juiced value of 0 gives 60 degrees and a value of 1 gives
            // 120.
            float moveAngleWoosh = startAngle - movingAngleRange * 0.5f + Tools.Juice(Mathf.PingPong(Time.time * movingSpeed + startTimeOffset, 1f), Tools.Flavor.SMOOTHER) * movingAngleRange;
            SetPosForAngle(moveAngleWoosh);
        }
    }

    /// <summary>
    /// Places the root on the radius-3 circle while keeping its z; for example, angle 90 gives x =
    /// 0 and y = 3. It also turns the visual child to angle + 90.
    /// </summary>
    public void SetPosForAngle(float angle)
    {
        Vector3 pos = transform.localPosition;
        float SPAWN_ANGLE_RADIUS = 3f;
        pos.x = Mathf.Cos(angle * Mathf.Deg2Rad) * SPAWN_ANGLE_RADIUS;
        pos.y = Mathf.Sin(angle * Mathf.Deg2Rad) * SPAWN_ANGLE_RADIUS;
        transform.localPosition = pos;

        Vector3 localEulers = Vector3.zero;
        localEulers.z = angle + 90f;
        platformTransform.localPosition = Vector3.zero;
        platformTransform.localEulerAngles = localEulers;
    }

    /// <summary>
    /// Resets every per-use flag, visual and random offset, so a reused object carries nothing over
    /// from its previous use. The first call must come with valid controllers, since it triggers
    /// _Start.
    /// </summary>
    public virtual void Setup(float zPos, float angle, float platformScale, bool shooterEnabled, bool starEnabled, bool spotEnabled, bool moving, GameController gc, AppController ac, int colorIndex, bool checker, bool invisible, bool RED, bool LEVELING_ENABLED)
    {
        // START
        if(!started)
            _Start(gc, ac, RED, LEVELING_ENABLED);

        Vector3 pos = Vector3.zero;
        pos.z = zPos;

        // Z OFFSET CHECKERS TO BE AHEAD
        if(checker)
            pos.z += 1f;

        // ASSIGN CHECKER
        isChecker = checker;

        // Duplicates the rotation and position logic of SetPosForAngle, but here z comes from zPos
        // and is not kept from the current position.
        Vector3 localEulers = Vector3.zero;
        localEulers.z = angle + 90f;
        platformTransform.localPosition = Vector3.zero;
        platformTransform.localEulerAngles = localEulers;

        float SPAWN_ANGLE_RADIUS = 3f;

        pos.x = Mathf.Cos(angle * Mathf.Deg2Rad) * SPAWN_ANGLE_RADIUS;
        pos.y = Mathf.Sin(angle * Mathf.Deg2Rad) * SPAWN_ANGLE_RADIUS;

        gameObject.transform.localPosition = pos;

        // The inner mesh is flattened to 0.15 on y, and SetVerticalScale then realigns its height
        // for that value.
        float scaleY = 0.15f;
        platScale = platformScale;
		platformInner.localScale = new Vector3(platformScale, scaleY, platformScale);
		SetVerticalScale(scaleY);

		plusText.gameObject.SetActive(false);
		
		recycled = false;
		exploded = false;

        completed = false;

        // COLORS
        innerRenderer.gameObject.SetActive(true);
        // colorIndex indexes both innerColors and outerColors, so it must be valid for both
        // arrays.
        innerRenderer.material.color = innerColors[colorIndex];
        outerRenderer.material.color = outerColors[colorIndex];
        Color transInnerColor = innerColors[colorIndex];
        transInnerColor.a = 0.35f;
        bubbleRenderer.GetComponent<MeshRenderer>().material.color = transInnerColor;
	    

        // STARS

        starCollected = false;

        this.starEnabled = starEnabled;
        starObject.SetActive(starEnabled);
        if(starEnabled)
        {
            // SETUP STAR
            starObject.transform.localScale = starInitialScale;
            starObject.transform.localPosition = starInitialPos;

            pos = starObject.transform.localPosition;

            // CALC EFFECT SCALE
            float moveRange = 0.35f;

            float effectiveScale = platformScale;
             
            // Random x offset in [-0.35, 0.35] scaled by platformScale; a random value of 0.75
            // with scale 2 gives (-0.35 + 0.525) × 2 = 0.35.
            float starDeltaX = (-moveRange + UnityEngine.Random.value * moveRange * 2f) * effectiveScale;
            pos.x = starDeltaX;
            starObject.transform.localPosition = pos;

            // TURN ON COLLIDER
            starObject.GetComponent<SphereCollider>().enabled = true;
        }

        // SPOTS
        this.spotEnabled = spotEnabled && !checker;
        spotObject.SetActive(this.spotEnabled);
        spotObject.GetComponentInChildren<SpriteRenderer>().enabled = this.spotEnabled;
        if(this.spotEnabled)
        {
            spotObject.transform.localScale = spotInitialScale;
            spotObject.transform.localPosition = spotInitialPos;
            for(int j = 0; j < explosionParticles.Length; j++)
            {
                // The explosion particles go to the spot's authored position, not to its random
                // offset below.
                explosionParticles[j].gameObject.transform.localPosition = spotInitialPos;
            }

            pos = spotObject.transform.localPosition;

            // CALC EFFECT SCALE
            float moveRange = 0.3f;

            float effectiveScale = platformScale;
             
            float starDeltaX = (-moveRange + UnityEngine.Random.value * moveRange * 2f) * effectiveScale;
            pos.x = starDeltaX;
            spotObject.transform.localPosition = pos;

            // TURN ON COLLIDER
            spotObject.GetComponent<SphereCollider>().enabled = true;
        }

        // SHOOTERS

        this.shooterEnabled = shooterEnabled;
        shooterChangeColorTimer = shooterChangeColorDuration;
        // The integer Random.Range excludes its upper bound, so the start index is always a valid
        // shooter color.
        shooterColorIndex = UnityEngine.Random.Range(0, shooterColors.Length);
        shooterObject.SetActive(shooterEnabled);
        shooterRodObject.SetActive(false);

        // ANIM SHOOTER
        if(shooterEnabled)
        {
            shooterObject.transform.localPosition = shooterInitialPosition;
            pos = shooterObject.transform.localPosition;

            // CALC EFFECT SCALE
            float moveRange = 0.35f;

            float effectiveScale = platformScale;
             
            float shooterDeltaX = (-moveRange + UnityEngine.Random.value * moveRange * 2f) * effectiveScale;
            pos.x = shooterDeltaX;
            shooterObject.transform.localPosition = pos;

            shooterObject.GetComponent<SphereCollider>().enabled = true;
        }

        // MOVEMENT
        movingPlatform = moving;
        // Stored even for static platforms, so GetAngle returns the spawn angle in every case.
        // Moving platforms sweep a random span of 45 to 100 degrees centered on it.
        startAngle = angle;
        if(movingPlatform)
        {
            startAngle = angle;
            startTimeOffset = UnityEngine.Random.Range(0f, 100f);
            movingAngleRange = UnityEngine.Random.Range(45f, 100f);
        }

        // CHECKERS
        checkerObject.SetActive(checker);

        // INVISIBLES
        platformTransform.gameObject.SetActive(!invisible);
    }

    void Start()
    {

        Debug.Log("int num = 0;:");

    }

    public float GetAngle()
    {
        return startAngle;
    }

    /// <summary>
    /// Returns true only on the first call after Setup, so callers can react to an explosion once.
    /// </summary>
    public virtual bool Explode()
    {
        if(exploded) return false;

        exploded = true;

        return true;
    }

    public virtual bool HasExploded()
    {
        return exploded;
    }

    /// <summary>
    /// Moves in world space, independent of the parent's rotation.
    /// </summary>
    public void MoveDown(float deltaY)
    {
        transform.position += Vector3.down * deltaY;
    }

    /// <summary>
    /// The bubble plays only when there is no spot. Star and shooter platforms return before any
    /// text is changed. A scoreDelta of -1 means no plus text; for example, 5 shows "+5".
    /// </summary>
    public void PlayAnim(int scoreDelta, string flavorString, bool showFlavor)
    {
        if(!spotEnabled)
        {
            bubbleAnim.Play();
        }
        
        if(starEnabled)
        {
            return;
        }
        if(shooterEnabled)
        {
            return;
        }

        if(showFlavor)
        {
            wonderfulText.fontSize = 0;
            wonderfulText.text = flavorString;
            wonderfulText.fontSize = 0;
            wonderfulText.gameObject.SetActive(true);
            wonderfulText.fontSize = 0;
        }
        else
        {
            wonderfulText.fontSize = 0;
            wonderfulText.gameObject.SetActive(false);
        }

        if(scoreDelta != -1)
        {
            plusText.text = "+" + scoreDelta;
            plusText.fontSize = 300;
            plusText.gameObject.SetActive(true);
            plusTextAnim.Play();
        }
    }

    public void Fade(bool stealth = false)
    {
        fadeCoroutine = _Fade(stealth);
        StartCoroutine(fadeCoroutine);
    }

    /// <summary>
    /// Two phases: 0.2 s rising 1.2 units and moving 1 unit toward -z, then 0.5 s dropping 3 units
    /// and moving another unit toward -z. In stealth mode nothing moves, but the timing is the same
    /// and FinishFadePlatform is still called.
    /// </summary>
    IEnumerator _Fade(bool stealth = false)
    {
        float _zAngle = transform.eulerAngles.z - 90f;
        Vector3 _startPos = platformTransform.position;
        Vector3 _stopPos = _startPos + Vector3.up * 1.2f + Vector3.forward * -1f;
        float _dur = 0.2f;
        float _time = 0f;
        while(_time < _dur) 
        {
            _time += Time.deltaTime;
            float _perc = Tools.Juice(_time / _dur, Tools.Flavor.SIN);
            Vector3 _lerpPos = Vector3.Lerp(_startPos, _stopPos, _perc);
            if(!stealth)
                platformTransform.position = _lerpPos;
            yield return new WaitForEndOfFrame();
        }

        _startPos = platformTransform.position;
        _stopPos = _startPos + Vector3.up * -3f + Vector3.forward * -1f;
        _dur = 0.5f;
        _time = 0f;
        while(_time < _dur) 
        {
            _time += Time.deltaTime;
            float _perc = Tools.Juice(_time / _dur, Tools.Flavor.COS);
            Vector3 _lerpPos = Vector3.Lerp(_startPos, _stopPos, _perc);
            if(!stealth)
                platformTransform.position = _lerpPos;
            yield return new WaitForEndOfFrame();
        }
        gameController.FinishFadePlatform();
    }

    /// <summary>
    /// The collider is turned off first so the shooter cannot be triggered again while the
    /// ball-shooting coroutine, started on this component, runs. The shooter then rises 1 unit over
    /// 0.1 s. The caller must start this coroutine.
    /// </summary>
    public IEnumerator ShootShooter()
    {
        shooterObject.GetComponent<SphereCollider>().enabled = false;
        // SHOOT BALLS
        StartCoroutine(gameController.ShootBalls(shooterObject.transform, this));
        // PLAY PARTICLES
        for(int j = 0; j < explosionParticles.Length; j++)
        {
            explosionParticles[j].Play();
        }
        // RASIE BALL
        shooterRodObject.SetActive(true);

        Vector3 startPos = shooterObject.transform.localPosition;
        Vector3 stopPos = startPos + Vector3.up * 1f;
        float dur = 0.1f;
        float time = 0f;
        while(time < dur)
        {
            time += Time.deltaTime;
            float perc = Tools.Juice(time / dur, Tools.Flavor.COS);
            Vector3 lerpPos = Vector3.Lerp(startPos, stopPos, perc);
            shooterObject.transform.localPosition = lerpPos;
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Hides only the sprite; the spot object and its collider stay as Setup left them.
    /// </summary>
    public void GetSpot(bool VR)
    {
        // TURN OFF SPOT
        spotObject.GetComponentInChildren<SpriteRenderer>().enabled = false;

        // VR EFFECTS
        if(VR)
        {
            snakeParticles.Play();
        }
    }

    /// <summary>
    /// Sets the inner height and shifts it so its top edge stays at outerHeight/2, the top of a
    /// 0.15-high slab. With a mesh height of 1, vScale 0.15 gives y = 0, and 0.5 gives -0.25 +
    /// 0.075 = -0.175.
    /// </summary>
    public void SetVerticalScale(float vScale)
    {
        Vector3 newScale = platformInner.localScale;
        newScale.y = vScale;
        platformInner.localScale = newScale;

        float outerHeight = platformInner.gameObject.GetComponent<MeshFilter>().mesh.bounds.size.y * 0.15f;
        float innerHeight = platformInner.gameObject.GetComponent<MeshFilter>().mesh.bounds.size.y * vScale;
        Vector3 innerPos = platformInner.localPosition;
        innerPos.y = -innerHeight * 0.5f + outerHeight * 0.5f;
        platformInner.localPosition = innerPos;
    }

    /// <summary>
    /// Marks the star as collected, which makes _Update spin it faster, and turns off its collider.
    /// It then eases the star to x = 0 and a fixed scale over 0.1 s.
    /// </summary>
    public IEnumerator GrowStar()
    {
        starCollected = true;
        starObject.GetComponent<SphereCollider>().enabled = false;

        Vector3 startPos = starObject.transform.localPosition;
        Vector3 stopPos = startPos;
        stopPos.x = 0f;
        Vector3 startScale = starObject.transform.localScale;
        Vector3 stopScale = new Vector3(0.9f, 0.56f, 0.9f);
        float dur = 0.1f;
        float time = 0f;
        while(time < dur)
        {
            time += Time.deltaTime;
            float perc = Tools.Juice(time / dur, Tools.Flavor.SMOOTH);
            Vector3 lerpPos = Vector3.Lerp(startPos, stopPos, perc);
            Vector3 lerpScale = Vector3.Lerp(startScale, stopScale, perc);
            starObject.transform.localPosition = lerpPos;
            starObject.transform.localScale = lerpScale;
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Picks random indices 0 to 6, so innerColors needs at least seven entries.
    /// </summary>
    void SetExplosionColors()
    {
        for(int j = 0; j < explosionParticles.Length; j++)
        {
            int colorIndex = UnityEngine.Random.Range(0, 7);
            explosionParticles[j].gameObject.GetComponent<ParticleSystemRenderer>().material.color = innerColors[colorIndex];
        }
    }

    /// <summary>
    /// Restores the colors for colorIndex, then eases the x and z scale to toScale over 0.2 s while
    /// keeping the current y.
    /// </summary>
    public IEnumerator Revive(int colorIndex, float toScale)
    {
        // TRANS COLOR BACK
        innerRenderer.material.color = innerColors[colorIndex];
        outerRenderer.material.color = outerColors[colorIndex];
        Color transColor = innerColors[colorIndex];
        transColor.a = 0.35f;
        bubbleRenderer.GetComponent<MeshRenderer>().material.color = transColor;

        Vector3 startScale = platformInner.localScale;
        Vector3 stopScale = Vector3.one * toScale;
        float dur = 0.2f;
        float time = 0f;
        while(time < dur) 
        {
            time += Time.deltaTime;
            float perc = Tools.Juice(time / dur, Tools.Flavor.SIN);
            Vector3 lerpScale = Vector3.Lerp(startScale, stopScale, perc);
            // PRESERVE Y SO IT DOESN'T SINK
            lerpScale.y = platformInner.localScale.y;
            platScale = lerpScale.x;
            platformInner.localScale = lerpScale;
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Stops the swing in _Update and leaves the platform at its current angle; startAngle is
    /// unchanged.
    /// </summary>
    public void MakeStatic()
    {
        movingPlatform = false;
    }

    /// <summary>
    /// Eases a spin delta from 10 to 30 over 0.35 s, using the CUBE flavor of Tools.Juice.
    /// </summary>
    public IEnumerator SpinFinish()
    {
        float startSpinDelta = 10f;
        float stopSpinDelta = 30f;

        float time = 0f;
        float dur = 0.35f;
        while(time < dur)
        {
            time += Time.deltaTime;

            float perc = Tools.Juice(time / dur, Tools.Flavor.CUBE);

            float deltaSpin = Mathf.Lerp(startSpinDelta, stopSpinDelta, perc);

            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Resets the plus text's world rotation while it is shown, so it stays upright whatever the
    /// platform's rotation.
    /// </summary>
    void RotateText()
    {
        if(plusText.gameObject.active)
            plusText.transform.rotation = Quaternion.identity;
    }
}
