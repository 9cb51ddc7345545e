/*
 * Pooled burst effect for breaking tiles. Every public entry point first calls Reset, which moves
 * the object to the hit position and stops every particle system and child. It then picks
 * materials or tints for that tile kind, plays a subset of systems and schedules Recycle, which
 * hands the object back to BMPool after a fixed delay. Line and bomb effects are passed to the
 * SpecialEffect2 child, and the hammer effect tweens the whole object with HOTween before its
 * particles fire.
 */
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using UnityEngine;

//======================================================================================================================
public class BlockCrash : BMRecycler
{
	/// <summary>
	/// These systems are shared by all effect methods and each method plays a different subset, so
	/// Reset must stop every one or a previous use would keep emitting.
	/// </summary>
	public ParticleSystem piece1;
	public ParticleSystem piece2;
	public ParticleSystem piece3;
	public ParticleSystem powder1;
	public ParticleSystem powder2;
	public ParticleSystem circle1;
	public ParticleSystem circle2;
	public ParticleSystem changeColor;
	public ParticleSystem cloud;
	public ParticleSystem booster;
	public ParticleSystem boosterStar;
	public ParticleSystem hammerParticle;
	public ParticleSystem swipe;
	public SpecialEffect2 specialEffect;
	public GameObject hammer;

	/// <summary>
	/// colors, colorMaterials and icingColorMaterials are indexed by the caller's colour index,
	/// while pieceMaterials is indexed by fixed slots chosen in each method. circleMaterials slot 0
	/// is used for normal breaks and slot 1 for the rainbow break.
	/// </summary>
	public Color[] colors;
	public Material[] colorMaterials;
	public Material[] circleMaterials;
	public Material[] pieceMaterials;
	public Material[] icingColorMaterials;

	#region BlockCrash
	/// <summary>
	/// Places the object at the given depth (-50 unless stated) and restores unit scale after a
	/// hammer tween. It clears the looping flag left by ShowEffectJamJar, stops every system and
	/// hides the special-effect and hammer children.
	/// </summary>
	void Reset(Vector3 position, float zPos = -50.0f)
	{
		Vector3 vec = position;
		vec.z = zPos;
		this.transform.position = vec;
		this.transform.localScale = Vector3.one;

		piece1.loop = false;
		piece1.Stop();
		piece2.Stop();
		piece3.Stop();
		powder1.Stop();
		powder2.Stop();
		circle1.Stop();
		circle2.Stop();
		changeColor.Stop();
		cloud.Stop();
		booster.Stop();
		boosterStar.Stop();
		hammerParticle.Stop();
		swipe.Stop();
		specialEffect.gameObject.SetActive(false);
		hammer.gameObject.SetActive(false);
	}

	public void ShowEffectTouch(Vector3 position)
	{
		// Touch and swipe keep the caller's depth plus 5 instead of the fixed -50.
		Reset(position, position.z + 5.0f);

		circle1.startColor = Color.white;
		circle1.renderer.material = circleMaterials[0];
		circle1.Play();

		Invoke("Recycle", 1.0f);
	}

	public void ShowEffectSwipe(Vector3 position, JMF_DIRECTION dir)
	{
		Reset(position, position.z + 5.0f);

		swipe.startColor = Color.white;

		// Left and right yaw the emitter by ±90 degrees, and down and up pitch it by ±90. Other
		// values leave its rotation unchanged.
		switch (dir) {
		case JMF_DIRECTION.RIGHT:
			swipe.transform.localRotation = Quaternion.Euler(0.0f, 90.0f, 0.0f);
			break;
		case JMF_DIRECTION.LEFT:
			swipe.transform.localRotation = Quaternion.Euler(0.0f, -90.0f, 0.0f);
			break;
		case JMF_DIRECTION.DOWN:
			swipe.transform.localRotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);
			break;
		case JMF_DIRECTION.UP:
			swipe.transform.localRotation = Quaternion.Euler(-90.0f, 0.0f, 0.0f);
			break;
		}

		swipe.Play();

		Invoke("Recycle", 1.0f);
	}

	/// <summary>
	/// index selects both the shard material and the powder and ring tint, so it must be valid for
	/// colorMaterials and colors alike.
	/// </summary>
	public void Play(Vector3 position, int index)
	{
		Reset(position);

		piece1.renderer.material = colorMaterials[index];
		circle1.renderer.material = circleMaterials[0];
		powder1.startColor = colors[index];
		circle1.startColor = colors[index];

		powder1.Play();
		piece1.Play();
		circle1.Play();

		Invoke("Recycle", 1.0f);
	}

	public void PlayRainbow(Vector3 position, int index)
	{
		Reset(position);

		piece1.renderer.material = colorMaterials[index];

		booster.Stop();

		circle2.renderer.material = circleMaterials[1];
		powder2.startColor = colors[index];
		circle2.startColor = Color.white;

		powder2.Play();
		piece1.Play();
		circle2.Play();

		Invoke("Recycle", 1.0f);
	}

	public void PlayBiscuit(Vector3 position, int index)
	{
		Reset(position);

		// index 0 uses slots 2 and 3, index -1 uses slots 0 and 1, and any index of 1 or more uses
		// slots 0 and 3.
		if (index < 1) {
			piece2.renderer.material = pieceMaterials[(index + 1) * 2];
			piece3.renderer.material = pieceMaterials[((index + 1) * 2) + 1];
		} else {
			piece2.renderer.material = pieceMaterials[0];
			piece3.renderer.material = pieceMaterials[3];
		}

		piece2.Play();
		piece3.Play();

		Invoke("Recycle", 0.6f);
	}

	public void ShowEffectColorIcing(Vector3 position, int index)
	{
		Reset(position);

		piece2.renderer.material = icingColorMaterials[index];
		circle1.renderer.material = circleMaterials[0];
		powder1.startColor = colors[index];
		circle1.startColor = colors[index];

		powder1.Play();
		piece2.Play();
		circle1.Play();

		Invoke("Recycle", 1.0f);
	}

	public void ShowEffectPancake(Vector3 position)
	{
		PlayBasicEffect(position, 4, 5);
	}

	public void ShowEffectChangeColor(Vector3 position)
	{
		Reset(position);

		changeColor.Play();

		Invoke("Recycle", 1.0f);
	}

	public void ShowEffectSpiralSnow(Vector3 position)
	{
		PlayBasicEffect(position, 19, 20);
	}

	public void ShowEffectEgg(Vector3 position, int duration)
	{
		Reset(position);

		// A duration of 0 plays one shard system with slot 16; any other value plays two, with
		// slots 17 and 18.
		if (duration == 0) {
			piece2.renderer.material = pieceMaterials[16];
			piece2.Play();
		} else {
			piece2.renderer.material = pieceMaterials[17];
			piece3.renderer.material = pieceMaterials[18];

			piece2.Play();
			piece3.Play();
		}

		Invoke("Recycle", 0.6f);
	}

	public void ShowEffectCage(Vector3 position)
	{
		PlayBasicEffect(position, 21, 22);
	}

	public void ShowEffectCloud(Vector3 position)
	{
		Reset(position);

		cloud.Play();

		Invoke("Recycle", 0.6f);
	}

	public void ShowEffectTimeBomb(Vector3 position, int index)
	{
		Reset(position);

		piece1.renderer.material = colorMaterials[index];
		piece2.renderer.material = pieceMaterials[14];
		circle1.startColor = colors[index];

		piece1.Play();
		piece2.Play();
		circle1.Play();

		Invoke("Recycle", 1.0f);
	}

	public void ShowEffectCollect01(Vector3 position)
	{
		PlayBasicEffect(position, 6, 7);
	}

	public void ShowEffectCollect02(Vector3 position)
	{
		PlayBasicEffect(position, 8, 9);
	}

	public void ShowEffectCollect03(Vector3 position)
	{
		PlayBasicEffect(position, 10, 11);
	}

	public void ShowEffectCollect04(Vector3 position)
	{
		PlayBasicEffect(position, 12, 13);
	}

	public void ShowEffectCollect05(Vector3 position)
	{
		PlayBasicEffect(position, 14, 15);
	}

	public void ShowEffectIcecreamCake(Vector3 position)
	{
		PlayBasicEffect(position, 7, 12);
	}

	public void ShowEffectSnowMan(Vector3 position)
	{
		Reset(position);

		piece1.renderer.material = pieceMaterials[23];

		piece1.Play();

		Invoke("Recycle", 1.0f);
	}

	public void ShowEffectCandyTree(Vector3 position)
	{
		Reset(position);

		piece2.renderer.material = pieceMaterials[24];
		piece2.Play();
		piece3.renderer.material = pieceMaterials[24];
		piece3.Play();

		Invoke("Recycle", 0.6f);
	}

	public void ShowEffectHoneyBread(Vector3 position)
	{
		Reset(position);

		piece1.renderer.material = pieceMaterials[25];
		piece1.Play();

		Invoke("Recycle", 1.0f);
	}

	public void ShowEffectHorizontal(Vector3 position, int index)
	{
		Reset(position);

		specialEffect.gameObject.SetActive(true);
		specialEffect.ShowEffectHorizontal(index);

		Invoke("Recycle", 1.0f);
	}

	public void ShowEffectVertical(Vector3 position, int index)
	{
		Reset(position);

		specialEffect.gameObject.SetActive(true);
		specialEffect.ShowEffectVertical(index);

		Invoke("Recycle", 1.0f);
	}

	public void PlayHoneyLine(Vector3 position, int blockCount, bool isHorizontal, float duration = 0.5f)
	{
		Reset(position);

		specialEffect.gameObject.SetActive(true);
		// The length passed on is 64 per block, so a blockCount of 3 passes 192.
		specialEffect.PlayHoneyLine(64 * blockCount, isHorizontal, duration);

		Invoke("Recycle", 1.0f);
	}

	public void ShowEffectX(Vector3 position, int index)
	{
		Reset(position);

		specialEffect.gameObject.SetActive(true);
		specialEffect.ShowEffectX(index);

		Invoke("Recycle", 1.0f);
	}

	public void ShowEffectCrossLineX(Vector3 position, int index)
	{
		Reset(position);

		specialEffect.gameObject.SetActive(true);
		specialEffect.ShowEffectCrossLineX(index);

		Invoke("Recycle", 1.0f);
	}

	public void ShowEffectBomb(Vector3 position)
	{
		Reset(position);

		specialEffect.gameObject.SetActive(true);
		specialEffect.ShowEffectBomb();

		Invoke("Recycle", 1.0f);
	}

	public void ShowEffectLineBomb(Vector3 position, int index)
	{
		Reset(position);

		specialEffect.gameObject.SetActive(true);
		specialEffect.ShowEffectLineBomb(index);

		Invoke("Recycle", 1.0f);
	}

	public void ShowEffectRainbowBomb(Vector3 position)
	{
		Reset(position);

		specialEffect.gameObject.SetActive(true);
		specialEffect.ShowEffectRainbowBomb();

		Invoke("Recycle", 1.0f);
	}

	public void ShowEffectRainbowX(Vector3 position)
	{
		Reset(position);

		specialEffect.gameObject.SetActive(true);
		specialEffect.ShowEffectRainbowX();

		Invoke("Recycle", 1.0f);
	}

	public void ShowEffectShovel(Vector3 position)
	{
		Reset(position);

		booster.Play();
		boosterStar.Play();
	}

	/// <summary>
	/// The whole effect rises from 0 to 0.8 s to 2 units above the target while growing to 3x, then
	/// holds. At 1.0 s it drops onto the target at unit scale in 0.1 s as the hammer swings 30
	/// degrees relative to its current angle. At 1.1 s OnComplete plays the sound, hides the hammer
	/// and fires the impact particles, and Recycle at 2.0 s leaves them 0.9 s.
	/// </summary>
	public void PlayHammer(Vector3 fromPos, Vector3 toPos)
	{
		Reset(fromPos);
		// Forcing -50 matches the depth Reset gave the start point, so the tween never moves the
		// effect in z.
		toPos.z = -50;

		Vector3 upPos = toPos;
		upPos.y += 2;

		// The swing below is relative, so the angle is zeroed first or a reused object would start
		// tilted.
		hammer.transform.localRotation = Quaternion.Euler(0, 0, 0);
		hammer.SetActive(true);

		Sequence sequence = new Sequence(new SequenceParms().OnComplete(() => {
			BMSoundHelper.Play("combo1", false, 1.0f);

			hammer.SetActive(false);

			powder2.Play();
			hammerParticle.Play();
		}));
		sequence.Insert(0, HOTween.To(transform, 0.8f, new TweenParms().Prop("position", upPos)));
		sequence.Insert(0, HOTween.To(transform, 0.8f, new TweenParms().Prop("localScale", Vector3.one * 3)));

		sequence.Insert(1, HOTween.To(transform, 0.1f, new TweenParms().Prop("position", toPos)));
		sequence.Insert(1, HOTween.To(transform, 0.1f, new TweenParms().Prop("localScale", Vector3.one)));
		sequence.Insert(1, HOTween.To(hammer.transform, 0.1f, new TweenParms().Prop("localRotation", new Vector3(0, 0, 30.0f), true)));
		sequence.Play();

		Invoke("Recycle", 2.0f);
	}

	/// <summary>
	/// Two-shard break shared by several obstacle and collectible effects; the ints are
	/// pieceMaterials slots for piece2 and piece3.
	/// </summary>
	void PlayBasicEffect(Vector3 position, int material1, int material2)
	{
		Reset(position);

		piece2.renderer.material = pieceMaterials[material1];
		piece3.renderer.material = pieceMaterials[material2];

		piece2.Play();
		piece3.Play();

		Invoke("Recycle", 0.6f);
	}

	public void ShowEffectJamJar(Vector3 position, int index)
	{
		Reset(position);

		piece1.renderer.material = colorMaterials[index];
		piece1.Play();
		// Looping is set after Play so shards keep emitting until Recycle at 0.5 s; Reset turns
		// looping off for the next use.
		piece1.loop = true;

		Invoke("Recycle", 0.5f);
	}

	/// <summary>
	/// Every effect method calls this by name through Invoke, so renaming it stops recycling.
	/// </summary>
	public void Recycle()
	{
		BMPool.Abandon(gameObject);
	}
	#endregion
}
