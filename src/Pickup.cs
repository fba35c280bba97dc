/*
 * Base collectible that a magnet skill pulls toward a character. OnEnable resets both flags so a
 * pooled instance starts fresh. The first magnet contact stores the character, the inverse magnet
 * radius and the force, which FixedUpdate then applies each physics step.
 */
using UnityEngine;

public class Pickup : Actor
{
	public enum Type
	{
		Coin,
		Soul,
		HpS
	}

	public Type type;
	public float amount;
	
	protected bool isOn, isContactWithMagnet;
	protected float magnetRadiusR, magnetForce;
	protected float dt;
	protected Character character;
	protected ScrollManager scrollM;

	[SerializeField] protected AnimationCurve curve_forMagnet;
	
	protected virtual void Awake ()
	{
		scrollM = ScrollManager.ins;
		// Cached because FixedUpdate scales movement by it.
		dt = Time.fixedDeltaTime;
	}

	protected void OnEnable ()
	{
		isOn = true;
		isContactWithMagnet = false;
	}

	public virtual void Init (float _amount)
	{
		amount = _amount;
	}
	
	protected virtual void FixedUpdate ()
	{
		if (isContactWithMagnet)
		{
			Vector3 toCharPos = character.tr.position - tr.position;
			Vector3 vel = toCharPos.normalized;
			float magnitude = toCharPos.magnitude;
			// Distance is scaled by the inverse radius, so the curve reads 0 at the character and
			// 1 at the radius edge; for size 5 and distance 2.5 it reads 0.5.
			float mulF = curve_forMagnet.Evaluate (magnitude * magnetRadiusR);
			tr.position += vel*magnetForce*mulF*dt;
		}
	}

	public virtual void OnTriggerWithPickupMagnet (SkillMagnet skillMagnet)
	{
		// Only the first magnet counts; later contacts keep the stored target.
		if (isContactWithMagnet)
			return;
			
		isContactWithMagnet = true;
		character = skillMagnet.character;
		magnetRadiusR = 1f/skillMagnet.statsD[Skill.Stat.Type.Size].c;
		magnetForce = skillMagnet.statsD[Skill.Stat.Type.Force].c;
	}
	
	public virtual void OnTriggerWithLocalCharacter (Character _character)
	{
		if (!isOn) return;
		
		character = _character;
		isOn = false;
	}


}
