/*
 * Spawns particle prefabs, assigned in the inspector, on the ball, on players, at points or in the
 * world, and runs two timed visual changes: growing a goalkeeper and shaking the camera. Effects
 * parented to an object go into currentEffects, and Update ages each one until its time runs out,
 * then stops its particles and destroys it five seconds later. Effects placed at a location, at a
 * pitch point or in the world are not tracked. For those, a coroutine stops the particles after
 * the duration and Destroy removes the object three seconds after that. Integer effect IDs pick
 * the prefab in AddBallEffect and AddPlayerEffect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PitchEffects : MonoBehaviour {

	/// <summary>
	/// Prefab slots filled in the inspector; the EFFECT_ ID constants below select among them.
	/// </summary>
	public GameObject powerShotEffect;
	public GameObject longShotEffect;
	public GameObject cannonShotEffect;
	public GameObject rocketShotEffect;
	public GameObject accurateShotEffect;
	public GameObject superShotEffect;
	
	public GameObject lightningPassEffect;
	public GameObject longPassEffect;
	public GameObject quickPassEffect;
	public GameObject superPassEffect;
	public GameObject superPaceEffect;
	public GameObject quickPaceEffect;
	public GameObject superDribbleEffect;
	public GameObject speedDribbleEffect;
	public GameObject invincibleEffect;

	
	public GameObject minorFoulEffect;
	public GameObject strongFoulEffect;
	public GameObject strongTackleEffect;
	public GameObject superTackleEffect;
	public GameObject rageEffect;
	public GameObject zapConfidenceEffect;
	public GameObject distractionEffect;
	public GameObject confusionEffect;
	public GameObject intimidateEffect;

	public GameObject greatKeeperEffect;
	public GameObject superKeeperEffect;
	public GameObject wonderKeeperEffect;

	public GameObject staminaEffect;
	public GameObject strengthEffect;
	public GameObject movementEffect;

	public GameObject subTPEffect;


	/// <summary>
	/// Bookkeeping for one tracked effect: its lifetime, how long it has lived, the spawned
	/// instance and what it is attached to.
	/// </summary>
	public class Effect
	{
		//Track time passed since creation (secs) for things like goalUps etc.
		public float time;
		public float timePassed;

		public GameObject effectObject;
		public int type;

		public Effect(float duration, GameObject effect, int typeVal)
		{
			// A zero duration becomes 2 seconds, so the effect does not end on its first update.
			if(duration == 0)
			{
				//Default duration
				duration = 2f;
			}

			time = duration;
			effectObject = effect;
			type = typeVal;
		}
	}

	/// <summary>
	/// Attachment kinds stored in Effect.type; RemoveBallEffect looks for EFFECT_ON_BALL.
	/// </summary>
	private const int EFFECT_ON_WORLD = 0;
	private const int EFFECT_ON_PLAYER = 1;
	private const int EFFECT_ON_BALL = 2;
	
	private List<Effect> currentEffects = new List<Effect>();
	
	/// <summary>
	/// Supplies the random spin around z for location and pitch-point effects.
	/// </summary>
	private System.Random rnd = new System.Random();


	/// <summary>
	/// Instantiates the prefab as a child of parentObject, keeping its local transform because
	/// SetParent is passed false. The effect is tracked so Update ends it after the duration; a
	/// null parent only prints a message.
	/// </summary>
	public void AddEffectToGameObject(GameObject parentObject, GameObject chosenEffect, float duration, bool ball = false)
	{
		if(parentObject != null)
		{
			GameObject newEffect = Instantiate(chosenEffect);

			newEffect.transform.SetParent(parentObject.transform, false);

			if(ball)
			{
				currentEffects.Add(new Effect(duration, newEffect, EFFECT_ON_BALL));
			}
			else
			{
				currentEffects.Add(new Effect(duration, newEffect, EFFECT_ON_PLAYER));
			}
		}
		else
		{
			print("Tried to create particle effect on null object");
		}
	}


	public void AddEffectAtLocation(Transform sourceTransform, GameObject chosenEffect, float duration, bool useScale = true)
	{
		GameObject newEffect = Instantiate(chosenEffect);
		
		newEffect.transform.position = sourceTransform.position;

		// Next(0, 360) gives a whole number of degrees from 0 to 359, spinning each instance
		// differently around z.
		float randomRotate = rnd.Next (0, 360);

		// The source rotation is tipped by -90 on x before the spin is added.
		newEffect.transform.eulerAngles = sourceTransform.eulerAngles + new Vector3(-90f, 0f, randomRotate);
		
		if(useScale)
		{
			newEffect.transform.localScale = sourceTransform.localScale;
		}

		// Zero means the 5 second default, so the particles stop at 5 s and the object is
		// destroyed at 8 s.
		if(duration == 0f)
		{
			duration = 5f;
		}
		
		// Every particle system, including those on children, gets its own stop coroutine with the
		// same wait, so all of them stop when the duration ends.
		ParticleSystem[] allParticles = newEffect.GetComponentsInChildren<ParticleSystem>();
		
		for(int i=0;i<allParticles.Length;i++)
		{
			StartCoroutine(StopParticleSystem(allParticles[i], duration));
		}

		//Destroy the object 3 secs after the particles stop
		Destroy (newEffect, duration + 3f);
	}

	//Unit is on the pitch - so default scale
	public void AddEffectAtPitchPoint(Vector3 location, GameObject chosenEffect, float duration, bool useScale = true)
	{
		GameObject newEffect = Instantiate(chosenEffect);
		
		newEffect.transform.position = location;
		
		float randomRotate = rnd.Next(0, 360);

		// Uses a fixed tilt of -55 plus -90 on x, i.e. -145, plus the random spin on z, because a
		// pitch point has no rotation to copy.
		newEffect.transform.eulerAngles = new Vector3(-55f, 0f, 0f) + new Vector3(-90f, 0f, randomRotate);
		
		if(useScale)
		{
			// Uses a fixed scale of 0.3 on each axis instead of copying a source transform.
			newEffect.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
		}
		
		if(duration == 0f)
		{
			duration = 5f;
		}
		
		ParticleSystem[] allParticles = newEffect.GetComponentsInChildren<ParticleSystem>();
		
		for(int i=0;i<allParticles.Length;i++)
		{
			StartCoroutine(StopParticleSystem(allParticles[i], duration));
		}
		
		//Destroy the object 3 secs after the particles stop
		Destroy (newEffect, duration + 3f);
	}

	
	/// <summary>
	/// Leaves the prefab where it was authored. Unlike the other untracked methods, a zero duration
	/// is used as is, so the particles stop almost at once and the object is destroyed 3 seconds
	/// later.
	/// </summary>
	public void AddEffectToWorld(GameObject chosenEffect, float duration)
	{
		GameObject newEffect = Instantiate(chosenEffect);

		

		ParticleSystem[] allParticles = newEffect.GetComponentsInChildren<ParticleSystem>();

		for(int i=0;i<allParticles.Length;i++)
		{
			StartCoroutine(StopParticleSystem(allParticles[i], duration));
		}

		//Destroy the object 3 secs after the particles stop
		Destroy (newEffect, duration + 3f);
	}

	/// <summary>
	/// Shared by the untracked spawn methods: it waits and then stops emission, while destruction
	/// is left to the Destroy call the caller already scheduled.
	/// </summary>
	private IEnumerator StopParticleSystem(ParticleSystem particleSystem, float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		particleSystem.Stop();
	}

	/// <summary>
	/// Multiplies the keeper's scale by factor and slows its animator by the same factor, e.g.
	/// factor 2 doubles the size and sets speed to 0.5. The factor must be nonzero, because the
	/// speed is 1/factor and the undo divides by it.
	/// </summary>
	public void MakeGoalKeeperBigger(GameObject goalKeeper, float factor, float duration)
	{
		goalKeeper.transform.localScale = goalKeeper.transform.localScale * factor;

		goalKeeper.GetComponentInChildren<Animator>().speed = 1/factor;

		StartCoroutine(MakeGoalKeeperSmaller(duration, factor, goalKeeper));
	}

	/// <summary>
	/// Divides by the same factor rather than restoring a saved scale, so overlapping calls each
	/// undo only their own growth. The animator speed is set to 1 regardless of other calls still
	/// running.
	/// </summary>
	private IEnumerator MakeGoalKeeperSmaller(float time, float factor, GameObject goalKeeper)
	{
		yield return new WaitForSeconds(time);
		goalKeeper.transform.localScale = goalKeeper.transform.localScale / factor;
		goalKeeper.GetComponentInChildren<Animator>().speed = 1f;
	}

	/// <summary>
	/// Counts shakes still running, so the Shake flag is cleared only by the last one to finish.
	/// </summary>
	private int numberOfShakesInProgress;

	public void StartCameraShaking(float duration)
	{
		//Start the animation
		Camera.main.transform.GetComponent<Animator>().SetBool("Shake", true);

		numberOfShakesInProgress++;

		StartCoroutine(StopCameraShaking(duration));
	}

	/// <summary>
	/// Example: shakes of 2 s and 3 s started together raise the count to 2; it drops to 1 at 2 s
	/// and to 0 at 3 s, when Shake is set false.
	/// </summary>
	private IEnumerator StopCameraShaking(float time)
	{
		yield return new WaitForSeconds(time);

		numberOfShakesInProgress--;

		if(numberOfShakesInProgress == 0)
		{
			Camera.main.transform.GetComponent<Animator>().SetBool("Shake", false);
		}
	}

	// Update is called once per frame
	void Update () {

		// Each tracked effect gains Time.deltaTime per frame until timePassed reaches time. It
		// then has its particles stopped, is destroyed five seconds later and leaves the list.
		for(int i=0;i<currentEffects.Count;i++)
		{
			//Has it expired?
			Effect currentEffect = currentEffects[i];

			if(currentEffect.time > currentEffect.timePassed)
			{
				//Progress time
				currentEffect.timePassed = currentEffect.timePassed + Time.deltaTime;
			}
			else
			{
				//End effect - Stop particle effect - kind of nice for them to linger anyways...
				StartCoroutine(StopEffectSystem(currentEffect.effectObject, 5f));


				currentEffects.RemoveAt(i);
			}
		}
	
	}

	/// <summary>
	/// Stops emission right away so live particles can fade out during the wait, then destroys the
	/// instance.
	/// </summary>
	private IEnumerator StopEffectSystem(GameObject currentEffectObject, float waitTime)
	{
		ParticleSystem[] allParticles = currentEffectObject.GetComponentsInChildren<ParticleSystem>();
		
		for(int i=0;i<allParticles.Length;i++)
		{
			allParticles[i].Stop();
		}

		yield return new WaitForSeconds(waitTime);
		
		Destroy (currentEffectObject);
	}


	//Ball effect functions:



	public const int EFFECT_POWER_SHOT = 0;
	/// <summary>
	/// IDs 0 to 9 are handled by AddBallEffect and 10 to 29 by AddPlayerEffect; an ID outside a
	/// method's set falls back to that method's default prefab.
	/// </summary>
	public const int EFFECT_LONG_SHOT = 1;
	public const int EFFECT_CANNON_SHOT = 2;
	public const int EFFECT_ROCKET_SHOT = 3;
	public const int EFFECT_ACCURATE_SHOT = 4;
	public const int EFFECT_SUPER_SHOT = 5;
	
	public const int EFFECT_LIGHTNING_PASS = 6;
	public const int EFFECT_LONG_PASS = 7;
	public const int EFFECT_QUICK_PASS = 8;
	public const int EFFECT_SUPER_PASS = 9;
	public const int EFFECT_SUPER_PACE = 10;
	public const int EFFECT_QUICK_PACE = 11;
	public const int EFFECT_SUPER_DRIBBLE = 12;
	public const int EFFECT_SPEED_DRIBBLE = 13;

	public const int EFFECT_INVINCIBLE = 14;

	public const int EFFECT_MINOR_FOUL = 15;
	public const int EFFECT_STRONG_FOUL = 16;
	public const int EFFECT_STRONG_TACKLE = 17;
	public const int EFFECT_SUPER_TACKLE = 18;
	public const int EFFECT_RAGE = 19;

	public const int EFFECT_ZAP_CONFIDENCE = 20;
	public const int EFFECT_DISTRACTION = 21;
	public const int EFFECT_CONFUSION = 22;
	public const int EFFECT_INTIMIDATE = 23;
	
	public const int EFFECT_GREAT_KEEPER = 24;
	public const int EFFECT_SUPER_KEEPER = 25;
	public const int EFFECT_WONDER_KEEPER = 26;
	
	public const int EFFECT_STAMINA = 27;
	public const int EFFECT_STRENGTH = 28;
	public const int EFFECT_MOVEMENT = 29;


	public void AddBallEffect(int effectID)
	{
		//Add the relevant effect to the ball
		//One at a time

		RemoveBallEffect();

		GameObject selectedEffect;

		// IDs without a ball prefab here, including player IDs, fall back to the power shot
		// effect.
		switch(effectID)
		{
		case EFFECT_POWER_SHOT:
			selectedEffect = powerShotEffect;
			break;
		case EFFECT_LONG_SHOT:
			selectedEffect = longShotEffect;
			break;
		case EFFECT_CANNON_SHOT:
			selectedEffect = cannonShotEffect;
			break;
		case EFFECT_ROCKET_SHOT:
			selectedEffect = rocketShotEffect;
			break;
		case EFFECT_ACCURATE_SHOT:
			selectedEffect = accurateShotEffect;
			break;
		case EFFECT_SUPER_SHOT:
			selectedEffect = superShotEffect;
			break;
		case EFFECT_LIGHTNING_PASS:
			selectedEffect = lightningPassEffect;
			break;
		case EFFECT_LONG_PASS:
			selectedEffect = longPassEffect;
			break;
		case EFFECT_QUICK_PASS:
			selectedEffect = quickPassEffect;
			break;
		case EFFECT_SUPER_PASS:
			selectedEffect = superPassEffect;
			break;
		default:
			selectedEffect = powerShotEffect;
			break;
		}

		// The ball is fetched through the SeController on PitchHolder on each call, and the effect
		// is tracked as a ball effect for 20 seconds.
		GameObject ball = GameObject.Find("PitchHolder").GetComponent<SeController>().GetBallObject().gameObject;

		//Default duration of 20 seconds
		AddEffectToGameObject(ball, selectedEffect, 20f, true);
	}

	public void RemoveBallEffect()
	{
		// Ends the first ball effect found by stopping the ParticleSystem on its root object and
		// destroying it after 3 seconds. The break stops the loop right after the removal. Because
		// AddBallEffect removes before adding, ball effects added only through it number at most
		// one.
		for(int i=0;i<currentEffects.Count;i++)
		{
			if(currentEffects[i].type == EFFECT_ON_BALL)
			{
				currentEffects[i].effectObject.GetComponent<ParticleSystem>().Stop();
				Destroy(currentEffects[i].effectObject, 3f);

				currentEffects.RemoveAt(i);

				break;
			}
		}
	}

	public void AddPlayerEffect(cPlayer player, int effectID, float duration)
	{
		//Add the relevant effect to the player

		GameObject selectedEffect;
		
		// Player IDs map one to one to prefabs; any other ID gets the speed dribble effect.
		switch(effectID)
		{
		case EFFECT_SPEED_DRIBBLE:
			selectedEffect = speedDribbleEffect;
			break;
		case EFFECT_SUPER_DRIBBLE:
			selectedEffect = superDribbleEffect;
			break;
		case EFFECT_SUPER_PACE:
			selectedEffect = superPaceEffect;
			break;
		case EFFECT_QUICK_PACE:
			selectedEffect = quickPaceEffect;
			break;
		case EFFECT_INVINCIBLE:
			selectedEffect = invincibleEffect;
			break;
		case EFFECT_MINOR_FOUL:
			selectedEffect = minorFoulEffect;
			break;
		case EFFECT_STRONG_FOUL:
			selectedEffect = strongFoulEffect;
			break;
		case EFFECT_STRONG_TACKLE:
			selectedEffect = strongTackleEffect;
			break;
		case EFFECT_SUPER_TACKLE:
			selectedEffect = superTackleEffect;
			break;
		case EFFECT_RAGE:
			selectedEffect = rageEffect;
			break;
		case EFFECT_MOVEMENT:
			selectedEffect = movementEffect;
			break;
		case EFFECT_ZAP_CONFIDENCE:
			selectedEffect = zapConfidenceEffect;
			break;
		case EFFECT_DISTRACTION:
			selectedEffect = distractionEffect;
			break;
		case EFFECT_CONFUSION:
			selectedEffect = confusionEffect;
			break;
		case EFFECT_INTIMIDATE:
			selectedEffect = intimidateEffect;
			break;
		case EFFECT_GREAT_KEEPER:
			selectedEffect = greatKeeperEffect;
			break;
		case EFFECT_SUPER_KEEPER:
			selectedEffect = superKeeperEffect;
			break;
		case EFFECT_WONDER_KEEPER:
			selectedEffect = wonderKeeperEffect;
			break;
		case EFFECT_STAMINA:
			selectedEffect = staminaEffect;
			break;
		case EFFECT_STRENGTH:
			selectedEffect = strengthEffect;
			break;
		default:
			selectedEffect = speedDribbleEffect;
			break;
		}


		// The wonder keeper effect goes on both hands, each found three levels below its clavicle
		// bone under the first child of the player's object. This gives two tracked effects with
		// the same duration.
		if(effectID == EFFECT_WONDER_KEEPER)
		{
			//Add the effect to the hands
			GameObject leftHand = player.currentObject.transform.GetChild(0).Find("Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 L Clavicle").GetChild(0).GetChild(0).GetChild(0).gameObject;
			GameObject rightHand = player.currentObject.transform.GetChild(0).Find("Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 R Clavicle").GetChild(0).GetChild(0).GetChild(0).gameObject;

			AddEffectToGameObject(leftHand, selectedEffect, duration);
			AddEffectToGameObject(rightHand, selectedEffect, duration);
		}
		else
		{
			// Every other effect is parented to the player's object itself.
			AddEffectToGameObject(player.currentObject.gameObject, selectedEffect, duration);
		}
		
		
	}



	
}
