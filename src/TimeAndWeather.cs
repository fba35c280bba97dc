/*
 * Runs the day cycle and weather. Start launches the thunder coroutine and applies the initial
 * rain setting, then advances hour every hourSpan seconds and relights the scene through SetTime.
 * Update moves the rain particle objects with ScrollManager's velocity. SetTime sets isSunLightOn,
 * which decides whether thunder flashes hide and restore the sun.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public class TimeAndWeather : MonoBehaviour
{
	public static TimeAndWeather ins;

	[FoldoutGroup("Sky"), SerializeField]
	Light light_sun;
	[FoldoutGroup("Sky"), SerializeField]
	Transform tr_lightSun;
	[FoldoutGroup("Sky"), SerializeField]
	Gradient gra_sky;
	[FoldoutGroup("Sky"), SerializeField]
	AnimationCurve curve_sunAngX;
	[FoldoutGroup("Sky"), SerializeField]
	AnimationCurve curve_sunAngY;
	[FoldoutGroup("Rain"), SerializeField]
	List<Transform> trs_rainPtc;
	[FoldoutGroup("Rain"), SerializeField]
	AudioClip aClip_rain;

	[FoldoutGroup("Thunder"), SerializeField]
	Light light_thunder;
	Transform tr_lightThunder;
	[FoldoutGroup("Thunder"), SerializeField]
	AudioClip[] ac_thunders;

	public float hour = 10;
	public float hourSpan = 5;
	[SerializeField]
	ScrollManager scrollM;
	public bool isOnRain;
	public bool isOnThunder;

	void Awake()
	{
		ins = this;
		tr_lightThunder = light_thunder.transform;
	}

	bool isSunLightOn;
	IEnumerator Start()
	{
		this.StartCoroutine("IEnum_thunder");

		// ToggleRain acts only when the request differs from isOnRain, so the flag is inverted
		// first to force the inspector value to be applied.
		var currIsOnRain = isOnRain;
		isOnRain = !isOnRain;
		ToggleRain(currIsOnRain);

		while (true)
		{
			hour += 1;
			if (hour > 24)
			{
				hour = 0;
			}
			SetTime();
			yield return new WaitForSeconds(hourSpan);
		}
	}

	void Update()
	{
		if (isOnRain && scrollM)
		{
			var dt = Time.deltaTime;
			var vel = scrollM.vel;
			for (int i = 0; i < trs_rainPtc.Count; i++)
			{
				trs_rainPtc[i].position += vel * dt;
			}
			// Only the first entry is checked; once it passes z -40 it moves to the end of the
			// list at z 40, keeping the list ordered front to back if it started so.
			Transform t0 = trs_rainPtc[0];
			if (t0.position.z < -40)
			{
				trs_rainPtc.RemoveAt(0);
				trs_rainPtc.Add(t0);
				t0.transform.position = new Vector3(0, 10, 40);
			}
		}
	}

	/// <summary>
	/// Does nothing when isOnRain already matches isOn. Turning off stops emission at once, but the
	/// particle objects stay active and the ambient sound stays set for one second.
	/// </summary>
	void ToggleRain(bool isOn)
	{
		if (isOn)
		{
			if (!isOnRain)
			{
				isOnRain = true;
				AudioManager.ins.SetAmbient(aClip_rain);
				for (int i = 0; i < trs_rainPtc.Count; i++)
				{
					trs_rainPtc[i].gameObject.SetActive(true);
					trs_rainPtc[i].GetComponent<ParticleSystem>().Play();
				}
			}
		}
		else
		{
			if (isOnRain)
			{
				isOnRain = false;
				for (int i = 0; i < trs_rainPtc.Count; i++)
				{
					trs_rainPtc[i].GetComponent<ParticleSystem>().Stop();
				}
				LeanTween.delayedCall(gameObject, 1, () =>
				{
					// Rain turned on again meanwhile keeps its volumes and sound.
					if (isOnRain) return;
					for (int i = 0; i < trs_rainPtc.Count; i++)
					{
						AudioManager.ins.SetAmbient(null);
						trs_rainPtc[i].gameObject.SetActive(false);
					}
				});
			}
		}
	}

	/// <summary>
	/// Each cycle flashes for 0.05–0.15 s, with a 70% chance of a second flash after a similar gap,
	/// then waits 0.3–5 s. isOnThunder is read only at the top of a cycle, so clearing it ends the
	/// loop after the current cycle.
	/// </summary>
	IEnumerator IEnum_thunder()
	{
		while (isOnThunder)
		{
			light_thunder.intensity = UnityEngine.Random.Range(1f, 3f);
			tr_lightThunder.localEulerAngles = new Vector3(UnityEngine.Random.Range(40f, 50f), UnityEngine.Random.Range(140f, 220f), 0);
			if (isSunLightOn)
				tr_lightSun.gameObject.SetActive(false);
			tr_lightThunder.gameObject.SetActive(true);
			AudioManager.ins.Play(ac_thunders[Random.Range(0, ac_thunders.Length)]);
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.05f, 0.15f));


			if (UnityEngine.Random.Range(0f, 1f) < 0.7f)
			{
				if (isSunLightOn)
					tr_lightSun.gameObject.SetActive(true);
				tr_lightThunder.gameObject.SetActive(false);
				yield return new WaitForSeconds(UnityEngine.Random.Range(0.05f, 0.15f));
				if (isSunLightOn)
					tr_lightSun.gameObject.SetActive(false);
				light_thunder.intensity = UnityEngine.Random.Range(1f, 3f);
				tr_lightThunder.gameObject.SetActive(true);
				yield return new WaitForSeconds(UnityEngine.Random.Range(0.05f, 0.15f));
			}

			if (isSunLightOn)
				tr_lightSun.gameObject.SetActive(true);
			tr_lightThunder.gameObject.SetActive(false);
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.3f, 5f));
		}
	}

	#region Time
	/// <summary>
	/// Maps hour 0–24 to ratio 0–1, e.g. hour 6 gives 0.25 and sun pitch 45. The gradient sets
	/// colour, and its alpha sets intensity. The sun counts as on above 0.4, and point lights are
	/// enabled only while it is off.
	/// </summary>
	[Button]
	void SetTime()
	{
		var ratio = hour / 24.0f; // 24 시간
		var sky_gra_col = gra_sky.Evaluate(ratio);
		var sunLightIntensity = sky_gra_col.a * 1.0f;
		isSunLightOn = sunLightIntensity > 0.4;

		RenderSettings.ambientSkyColor = sky_gra_col;
		var angleX = Mathf.Lerp(0, 180, ratio);
		var angleY = 45;
		tr_lightSun.rotation = Quaternion.Euler(angleX, angleY, 0);
		light_sun.color = sky_gra_col;
		light_sun.intensity = sunLightIntensity;
		light_sun.gameObject.SetActive(isSunLightOn);

		var lvLights = FindObjectsOfType<Light>();
		for (int i = 0; i < lvLights.Length; i++)
		{
			var light = lvLights[i];
			if (light.type == LightType.Point)
			{
				light.enabled = isSunLightOn == false;
			}
		}
	}

	public void SetRandomTime()
	{
		hour = UnityEngine.Random.Range(0f, 24f);
	}
	#endregion //Time

	#region Weather
	public void SetRandomWeather()
	{
		bool rainy = UnityEngine.Random.Range(0f, 1f) > 0.5f;
		isOnThunder = UnityEngine.Random.Range(0f, 1f) > 0.5f;
		ToggleRain(rainy);
		
		if (isOnThunder)
		{
			this.StopCoroutine("IEnum_thunder");
			this.StartCoroutine("IEnum_thunder");
		}
	}
	#endregion //Weather
}
