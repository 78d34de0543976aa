/*
 * Fades the "_TintColor" alpha of one shared material in, holds it, then fades it out to zero
 * after an optional delay, and assigns that material to every renderer in the array. Play resets
 * the timers and flags, sets alpha to zero, takes timescale from the parent's attack speed, and
 * restarts the Co_Update coroutine. Each frame the coroutine advances its clocks by frame time
 * multiplied by timescale, which SetAttackSpeed can change mid-run. Awake must run first, because
 * it builds _material from the first renderer.
 */
using System.Collections;
using UnityEngine;

public class Eff_MaterialDealyFadeMulti : CEffectControl
{
	/// <summary>
	/// The flags record finished phases so that each phase's one-time work is not repeated; Play
	/// and OnEnable clear them and the coroutine adds to them with |=.
	/// </summary>
	[System.Flags]
	private enum ESTATE
	{
		None = 0,
		CompleteFadeIn = 1,
		CompleteStay = 2,
		CompleteFadeOut = 4
	}

	public float fadeInTime = 0.1f;

	public float stayTime = 1f;

	public float fadeOutTime = 0.7f;

	public float delay;

	public Color myColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);

	/// <summary>
	/// Play overwrites this from myColor.a, so a value set in the inspector does not survive Play.
	/// </summary>
	public float maxAlpha;

	private float delayTime;

	private float timeElapsed;

	/// <summary>
	/// This counts only the time spent in the fade-out window, so fade-out starts from full
	/// maxAlpha however far a frame overshot the stay phase.
	/// </summary>
	private float timeElapsedLast;

	private float percent;

	private float timescale;

	public Renderer[] _renderer;

	private Material _material;

	private ESTATE stateFlag;

	protected override void Awake()
	{
		base.Awake();
		if (_renderer == null)
		{
			Debug.LogError((object)"renderer == null");
		}
		// Index 0 needs at least one renderer; if the array is null the error is logged and this
		// line then throws.
		_material = _renderer[0].material;
	}

	public override void Play()
	{
		delayTime = 0f;
		timeElapsed = 0f;
		timeElapsedLast = 0f;
		stateFlag = ESTATE.None;
		maxAlpha = myColor.a;
		_material.SetColor("_TintColor", new Color(myColor.r, myColor.g, myColor.b, 0f));
		for (int i = 0; i < _renderer.Length; i++)
		{
			_renderer[i].material = _material;
		}
		// The clamp keeps the divisions by fadeInTime below from dividing by zero.
		if (fadeInTime < 0.01f)
		{
			fadeInTime = 0.01f;
		}
		// timeElapsed was just reset, so percent starts at zero.
		percent = timeElapsed / fadeInTime * maxAlpha;
		if ((Object)m_ParentBase != (Object)null)
		{
			timescale = m_ParentBase.AttackSpeed;
		}
		else
		{
			timescale = 1f;
		}
		StopCoroutine("Co_Update");
		StartCoroutine("Co_Update");
	}

	public override void SetAttackSpeed(float AttackSpeed)
	{
		timescale = AttackSpeed;
	}

	private void OnEnable()
	{
		_material.SetColor("_TintColor", new Color(myColor.r, myColor.g, myColor.b, 0f));
		for (int i = 0; i < _renderer.Length; i++)
		{
			_renderer[i].material = _material;
		}
		stateFlag = ESTATE.None;
	}

	private IEnumerator Co_Update()
	{
		while (true)
		{
			// The delay also runs in scaled time; for example, delay 0.5 with timescale 2 ends
			// after about 0.25 real seconds.
			delayTime += Time.deltaTime * timescale;
			if (delayTime > delay)
			{
				timeElapsed += Time.deltaTime * timescale;
				if (timeElapsed <= fadeInTime)
				{
					if ((stateFlag & ESTATE.CompleteFadeIn) == 0)
					{
						// For example, fadeInTime 0.1, maxAlpha 0.5 and timeElapsed 0.05 give
						// alpha 0.25; the flag is set only when timeElapsed lands exactly on
						// fadeInTime.
						percent = timeElapsed / fadeInTime * maxAlpha;
						if (percent >= maxAlpha)
						{
							stateFlag |= ESTATE.CompleteFadeIn;
						}
						_material.SetColor("_TintColor", new Color(myColor.r, myColor.g, myColor.b, percent));
						for (int j = 0; j < _renderer.Length; j++)
						{
							_renderer[j].material = _material;
						}
					}
				}
				else if (timeElapsed < fadeInTime + stayTime)
				{
					// Full alpha is set once here, which also covers frames that jumped past the
					// end of fade-in.
					if ((stateFlag & ESTATE.CompleteStay) == 0)
					{
						stateFlag |= ESTATE.CompleteStay;
						_material.SetColor("_TintColor", new Color(myColor.r, myColor.g, myColor.b, maxAlpha));
						for (int k = 0; k < _renderer.Length; k++)
						{
							_renderer[k].material = _material;
						}
					}
				}
				else if (timeElapsed <= fadeInTime + stayTime + fadeOutTime)
				{
					if ((stateFlag & ESTATE.CompleteFadeOut) == 0)
					{
						timeElapsedLast += Time.deltaTime * timescale;
						// For example, fadeOutTime 0.7, maxAlpha 0.5 and timeElapsedLast 0.35 give
						// alpha 0.25.
						percent = maxAlpha - timeElapsedLast / fadeOutTime * maxAlpha;
						if (percent < 0f)
						{
							percent = 0f;
							stateFlag |= ESTATE.CompleteFadeOut;
						}
						_material.SetColor("_TintColor", new Color(myColor.r, myColor.g, myColor.b, percent));
						for (int l = 0; l < _renderer.Length; l++)
						{
							_renderer[l].material = _material;
						}
					}
				}
				else
				{
					// Once past every phase, alpha is forced to 0 unless fade-out already clamped
					// it, and the loop ends.
					if ((stateFlag & ESTATE.CompleteFadeOut) == 0)
					{
						_material.SetColor("_TintColor", new Color(myColor.r, myColor.g, myColor.b, 0f));
						for (int m = 0; m < _renderer.Length; m++)
						{
							_renderer[m].material = _material;
						}
					}
					break;
				}
			}
			// Yielding 0 resumes the coroutine on the next frame.
			yield return (object)0;
		}
	}
}
