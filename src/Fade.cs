/*
 * Fades a sprite through a darkening tint to full transparency in timed steps, optionally burning
 * it along the way, then returns it to an object pool. DoFade runs one step and reschedules itself
 * with Invoke while isFading is set; FadeOn, or OnSpawned for decals, starts that chain. FireOn
 * shortens the step interval, spawns or reuses a burn particle effect and moves the child collider
 * to a burning layer and trigger mode. When red reaches zero the burn ends, and ResetState cancels
 * pending steps and restores every default.
 */
using System;
using DarkTonic.MasterAudio;
using UnityEngine;

[Serializable]
public class Fade : MonoBehaviour {

	public float fadeCoolDownTime = 1f;
	public float fireCoolDownTime = 0.1f;
	private float initFadeCoolDownTime;
	public float fadeAmount = 0.001f;
	public float greenBlueFade = 0.025f;
	public float redFade = 0.005f;
	private bool onFire;
	private bool isFading;
    public ParticleSystem burnEffectPE;
    public bool isDecal;
    public bool isSmoke;
    private ParticleSystem burnEffectReference;
    private ParticleSystem previousObjectBurnEffectRef;
    private bool isVisible;

	//Private Things
	private Color materialColor; 
	private bool isBlack;
	private RaycastHit2D hit;

	//Ch_ Components
	private Transform ch_transform;
	private Transform ch_transformChild;
	private Collider ch_collider3DChild;
	private SpriteRenderer ch_spriteRenderer;

	//Components Found on this Game Object
	private Enemy enemy;

	//////////////////////////////////////////////////////
	// Awake Function
	//////////////////////////////////////////////////////
	public virtual void Awake() { 

		ch_transform = (Transform)this.GetComponent("Transform");
		ch_transformChild = ch_transform.GetChild(0);//There is only one child in our system so 0 selects it
		ch_collider3DChild = (Collider)ch_transformChild.GetComponent("Collider");
		ch_spriteRenderer = (SpriteRenderer)this.GetComponent("SpriteRenderer");

		if(this.gameObject.CompareTag("enemy"))
			enemy = (Enemy)this.GetComponent("Enemy");

		// Kept so the normal step interval can be restored after FireOn swaps in fireCoolDownTime.
		initFadeCoolDownTime = fadeCoolDownTime;

	}
	
	public virtual void OnSpawned() {
        if (isDecal)
        {
            isVisible = true;
            // The isFading guard stops a second Invoke chain from starting on an already fading
            // decal.
            if (!isFading)
            {
                isFading = true;
                DoFade();
            }
        }
	}
	
	public virtual void Update() {



	}

	//////////////////////////////////////////////////////
	//Custom DoFade Function to Begin Fade 
	//////////////////////////////////////////////////////
	public virtual void DoFade() {

		// With the defaults, starting from white, each step lowers alpha by 0.001, green and blue
		// by 0.025 and red by 0.005, so red reaches zero after 200 steps while alpha is still 0.8.
		materialColor = ch_spriteRenderer.color;

		materialColor.a = materialColor.a - fadeAmount;

        // After red hits zero the tint stops changing and only alpha keeps falling.
        if (ch_spriteRenderer.color.r > 0){
			materialColor.g = materialColor.g - greenBlueFade;
			materialColor.b = materialColor.b - greenBlueFade;
			materialColor.r = materialColor.r - redFade; 
		}
		 
		ch_spriteRenderer.color = materialColor;

		//Start Fading to Black , then burn
		if (ch_spriteRenderer.color.r <= 0 && !isBlack) {

			isBlack = true;

			if(!onFire){

				// A sprite that is not burning loses its collider here, and the collider is
				// re-enabled after the full fade.
				ch_collider3DChild.enabled = false;
			}
			else{//Is Burning , should only work once 

				onFire = false;
					
				fadeCoolDownTime = initFadeCoolDownTime;

				if(!isSmoke){

					ch_transformChild.gameObject.layer = 11;
					ch_collider3DChild.isTrigger = false;
					ch_collider3DChild.enabled = false;
					// A burn effect handed over through SetPreviousBurnEffect takes priority over
					// the one FireOn spawned, and its audio group fades out over one second.
					if(previousObjectBurnEffectRef == null){
						MasterAudio.FadeOutSoundGroupOfTransform(burnEffectReference.transform, "zombie_basic_deadBurn", 1f);
						burnEffectReference.Stop(true);
					}
					else{
						MasterAudio.FadeOutSoundGroupOfTransform(previousObjectBurnEffectRef.transform, "zombie_basic_deadBurn", 1f);
						previousObjectBurnEffectRef.Stop(true);
					}
				}

			}

		}

		//Completely faded!
		if (ch_spriteRenderer.color.a <= 0) {

			isBlack = false;
			isFading = false;
            isVisible = false;

			// The white color and enabled collider are restored before despawning so the pooled
			// object starts clean on its next spawn; the pool is chosen by tag.
			ch_collider3DChild.enabled = true;
			ch_spriteRenderer.color = Color.white;
			materialColor = ch_spriteRenderer.color;

			if(this.gameObject.CompareTag("enemy_dead_decal")){

				PathologicalGames.PoolManager.Pools["Zombie_Basic_Decals"].Despawn(this.transform);

			}
			else{
             
				PathologicalGames.PoolManager.Pools["Enemies"].Despawn(this.transform);

			}


		}
	
		//Recursive Call

		if (isFading) {
			       
			// Each step is scheduled by method name, one second apart normally or 0.1 seconds
			// while burning.
			Invoke ("DoFade", fadeCoolDownTime);
		}
	}

    public virtual void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("VisibilityBorder"))
        {

            // Crossing the visibility border is what allows FireOn to act.
            isVisible = true;

        }
    }

    public virtual void FireOn(){

		// Only a visible object that is not already burning can catch fire.
		if (!onFire && isVisible) {

			onFire = true;

			fadeCoolDownTime = fireCoolDownTime;

            // When another object's burn effect was passed in, no new effect is spawned.
            if (!isSmoke && previousObjectBurnEffectRef == null)
            {

                burnEffectReference = PathologicalGames.PoolManager.Pools["Particles"].Spawn(burnEffectPE, this.transform.position, this.transform.rotation);

            }

            // Enemies handle burning through Enemy; other objects switch their child to layer 12
            // as a trigger, or smoke just loses its collider.
            if (enemy != null) {

				enemy.applyFire ();
				enemy.SetInternalFire (true);

			} else {

                if (!isSmoke)
                {

                    ch_transformChild.gameObject.layer = 12;

				    ch_collider3DChild.isTrigger = true;

                }
                else
                {

                    ch_collider3DChild.enabled = false;

                }
            }

		}

	}

    public virtual void SetPreviousBurnEffect( ParticleSystem burnPE){

        previousObjectBurnEffectRef = burnPE;

    }

    public virtual ParticleSystem ReturnCurrentBurnEffect()
    {

        return burnEffectReference;

    }

	public virtual bool ReturnFireState(){

		return onFire;

	}

	public virtual void ResetState(){

		// Cancelling pending invokes stops any DoFade chain before the flags are cleared.
		CancelInvoke ();
		isBlack = false;
		isFading = false;
		onFire = false;
		fadeCoolDownTime = initFadeCoolDownTime;
		ch_transformChild.gameObject.layer = 11;
		ch_collider3DChild.isTrigger = false;
		ch_collider3DChild.enabled = true;
		ch_spriteRenderer.color = Color.white;
		materialColor = ch_spriteRenderer.color;
		burnEffectReference = null;
        previousObjectBurnEffectRef = null;
        isVisible = false;
    }

	public virtual void FadeOn(){

		if (!isFading) {

			isFading = true;
			DoFade ();
		}
	}

	public virtual bool GetIsVisible(){

		return isVisible;
	}

	public virtual void OnFireCheck(){

		if (onFire) {

			// Reapplies the burning layer and trigger mode if the object is still on fire.
			ch_transformChild.gameObject.layer = 12;

			ch_collider3DChild.isTrigger = true;

		}
	}
}
