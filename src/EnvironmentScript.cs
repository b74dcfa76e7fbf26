/*
 * Drives the scene's sky, sun, light, fog, clouds, water, stars, ambient sound and weather objects
 * through eight presets, blending from the values live on the scene objects to each preset's
 * targets over a set time. queuePreset fills a queue. Update takes the next entry once the running
 * blend ends and passes it to doPreset, which sets the blend clock back to zero and calls the set*
 * methods so each records its start value and new target. Each later Update advances the clock and
 * calls the same set* methods, which then write the blended value. Snow or rain objects are
 * spawned while their blended rate is above zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnvironmentScript : MonoBehaviour {
	
	/// <summary>
	/// The int values matter: 0 to 3 form the day cycle used by queuePreset, and each value indexes
	/// presetSounds.
	/// </summary>
	public enum EnvironmentPreset {
		Sunny_Day,
		Sunset,
		Night_Time,
		Sunrise,
		Icy_Day,
		Icy_Night,
		Blizzard,
		Rain_Storm
	}
	
	/// <summary>
	/// One queued step: the preset to move to and the blend length in seconds that is passed to
	/// doPreset.
	/// </summary>
	private struct TransitionData {
		public EnvironmentPreset preset;
		public float transitionTime;
	}
	
	/// <summary>
	/// First-in, first-out list of pending presets; the head is started only after the running
	/// blend has finished.
	/// </summary>
	private List<TransitionData> queuedPresets = new List<TransitionData>(0);
	
	/// <summary>
	/// Set by doPreset when a blend starts, so it names the preset being blended toward, not what
	/// is fully on screen yet.
	/// </summary>
	public EnvironmentPreset currentPreset;
	
	/// <summary>
	/// These public fields hold the target of the running blend; the set* methods store into them
	/// while the clock is at zero and blend toward them afterwards.
	/// </summary>
	public Color skyAddColor;
	public Color skyMultColor;
	public Color sunColor;
	public Color ambientColor;
	public Color fogColor;
	public float fogDensity;
	public Color cloudColor;
	public Color cloudFogColor;
	public Color waterColor;
	
	public bool starsVisible;
	public bool sunVisible;
	public Vector2 sunPosition;
	
	public Vector3 sunLightDirection;
	public float sunLightIntensity;
	
	/// <summary>
	/// Target rates; the blended rates that actually drive spawning are the private snowRate and
	/// rainRate.
	/// </summary>
	public float currentSnowRate;
	public float currentRainRate;
	
	public GameObject mud;
	public GameObject wind;
	public GameObject snow;
	public GameObject rain;
	public GameObject rock;
	public GameObject plant;
	
	public List<AudioClip> presetSounds;
	
	
	/// <summary>
	/// Live values captured when a blend starts, used as the from side of every later blend step.
	/// </summary>
	private Color skyAddColorStart;
	private Color skyMultColorStart;
	private Color sunColorStart;
	private Color ambientColorStart;
	private Color fogColorStart;
	private float fogDensityStart;
	private Color cloudColorStart;
	private Color cloudFogColorStart;
	private Color waterColorStart;
	private bool starsVisibleStart;
	private bool sunVisibleStart;
	private Vector2 sunPositionStart;
	private Vector3 sunLightDirectionStart;
	private float sunLightIntensityStart;
	/// <summary>
	/// Blend clock: transitionTime runs from zero up to transitionDuration, and a transitionTime of
	/// exactly zero tells each set* method to record rather than blend.
	/// </summary>
	private float transitionDuration;
	private float transitionTime;
	private float snowRateStart;
	private float snowRate;
	private float rainRateStart;
	private float rainRate;
	/// <summary>
	/// Seconds until the next snow or rain object; a negative value means one or more spawns are
	/// due.
	/// </summary>
	private float stormTimer;
	
	private Light sunLight;
	private GameObject clouds;
	private GameObject water;
	private GameObject stars;
	private GameObject sun;
	private GameObject sky;
	
	void Start () {
		// Objects are looked up by exact name; if one is absent, Find returns null and the next
		// member access throws.
		sunLight = GameObject.Find("Sun").GetComponent<Light>();
		sun = GameObject.Find("Sun Plane");
		clouds = GameObject.Find("Cloud");
		water = GameObject.Find("Daylight Simple Water");
		stars = GameObject.Find("Stars");
		sky = GameObject.Find("Far Plane");
	
		// Targets start as the scene's own values, so nothing changes on screen until a preset
		// sets different ones.
		skyAddColor = sky.GetComponent<Renderer>().material.color;
		skyMultColor = sky.GetComponent<Renderer>().material.GetColor("_Color2");
		ambientColor = RenderSettings.ambientLight;
		sunColor = sunLight.color;
		fogColor = RenderSettings.fogColor;
		fogDensity = RenderSettings.fogDensity;
		cloudColor = clouds.GetComponent<Renderer>().material.color;
		cloudFogColor = clouds.GetComponent<Renderer>().material.GetColor("_FogColor");
		waterColor = water.GetComponent<Renderer>().material.GetColor("_HorizonColor");
		
		starsVisible = stars.GetComponent<Renderer>().enabled;
		sunVisible = sun.GetComponent<Renderer>().enabled;
		sunPosition = new Vector2(sun.transform.position.x, sun.transform.position.y);
		sunLightDirection = sunLight.transform.eulerAngles;
		sunLightIntensity = sunLight.intensity;
		
		currentSnowRate = 0.0f;
		
		// When currentPreset holds its default of Sunny_Day, this call returns at once and the
		// values read above stay as targets; any other starting currentPreset gets an instant
		// switch to Sunny_Day.
		doPreset(EnvironmentPreset.Sunny_Day);
	}
	
	void Update () {
		// A zero-length blend, which is what doPreset leaves when called without a duration,
		// finishes at once by making time equal duration (0.01 / 0.01 = 1). This frame's set*
		// calls then write the targets in full without dividing by zero.
		if(transitionDuration == 0.0f && transitionTime == 0.0f) {
			transitionTime = 0.01f;
			transitionDuration = 0.01f;
		}
		else if(transitionTime < transitionDuration) {
			transitionTime += Time.deltaTime;
			if(transitionTime > transitionDuration) {
				transitionTime = transitionDuration;
			}
		}
		else if(queuedPresets.Count > 0) {
			doPreset(queuedPresets[0].preset, queuedPresets[0].transitionTime);
			queuedPresets.RemoveAt(0);
		}
		
		// Called every frame with the stored targets. While a blend runs they write blended
		// values; in the frame a preset starts, the clock is still zero, so they only record the
		// same start and target again.
		setSkyAddColor(skyAddColor);
		setSkyMultColor(skyMultColor);
		setSunColor(sunColor);
		setAmbientColor(ambientColor);
		setFogColor(fogColor);
		setFogDensity(fogDensity);
		setCloudColor(cloudColor);
		setCloudFogColor(cloudFogColor);
		setWaterColor(waterColor);
		setStarsVisible(starsVisible);
		setSunVisible(sunVisible);
		setSunPosition(sunPosition);
		setSunLightDirection(sunLightDirection);
		setSunLightIntensity(sunLightIntensity);
		
		setSnowRate(currentSnowRate);
		setRainRate(currentRainRate);
		
		// Snow is checked first, so rain spawns only while the blended snow rate is zero.
		if(snowRate > 0.0f) {
			stormTimer -= Time.deltaTime;
			while(stormTimer < 0.0f) {
				
				// rand becomes 2r² + 1.5, ranging from 1.5 to 3.5 and weighted toward the low end.
				// For example, r = 0.5 gives 2.0, which places the object at x = -2 with a 2×2
				// scale.
				float rand = UnityEngine.Random.Range(0.0f, 1.0f);
				rand *= rand * 2.0f;
				rand += 1.5f;
				GameObject w = (GameObject)Instantiate(snow, new Vector3(-(1+(rand*0.5f)), UnityEngine.Random.Range(3.0f, 9.0f), -12.0f), Quaternion.Euler(UnityEngine.Random.Range(-30.0f, 30.0f), UnityEngine.Random.Range(-20.0f, 20.0f), UnityEngine.Random.Range(-3.0f, 3.0f)));
				w.name = "Snow";
				w.transform.parent = transform;
				w.transform.localScale = new Vector3(rand, rand, 1.0f);
				// The spacing is 0.01–0.025 s divided by the blended rate, capped at 0.1 s. At
				// rate 1 that gives 40 to 100 objects per second; at rate 0.05 the cap applies,
				// giving about 10 per second. The loop catches up, so a 0.5 s frame at rate 1
				// spawns roughly 20 to 50 objects.
				stormTimer += Mathf.Clamp(UnityEngine.Random.Range(0.01f, 0.025f) / snowRate, 0.0f, 0.1f);
			}
		}
		else if(rainRate > 0.0f) {
			// Same spawning as for snow, using the rain prefab and driven by rainRate.
			stormTimer -= Time.deltaTime;
			while(stormTimer < 0.0f) {
				
				float rand = UnityEngine.Random.Range(0.0f, 1.0f);
				rand *= rand * 2.0f;
				rand += 1.5f;
				GameObject r = (GameObject)Instantiate(rain, new Vector3(-(1+(rand*0.5f)), UnityEngine.Random.Range(3.0f, 9.0f), -12.0f), Quaternion.Euler(UnityEngine.Random.Range(-30.0f, 30.0f), UnityEngine.Random.Range(-20.0f, 20.0f), UnityEngine.Random.Range(-3.0f, 3.0f)));
				r.name = "Rain";
				r.transform.parent = transform;
				r.transform.localScale = new Vector3(rand, rand, 1.0f);
				stormTimer += Mathf.Clamp(UnityEngine.Random.Range(0.01f, 0.025f) / rainRate, 0.0f, 0.1f);
			}
		}
	}
	
	/// <summary>
	/// Changes the blend time of every queued step, but not of the blend already running. Indexing
	/// the list yields a copy of the struct, so each entry is replaced by inserting an edited copy
	/// at c and removing the old one, which is now at c+1.
	/// </summary>
	public void setDurations(float duration) {
		for(int c = 0; c < queuedPresets.Count; c++) {
			queuedPresets.Insert(c, new TransitionData() { preset = queuedPresets[c].preset, transitionTime = duration });
			queuedPresets.RemoveAt(c + 1);
		}
	}
	
	/// <summary>
	/// A negative duration drops the queue and starts an instant switch. Otherwise, a preset equal
	/// to the last queued one, or to the current one when the queue is empty, is ignored.
	/// </summary>
	public void queuePreset(EnvironmentPreset whichPreset, float duration) {
		if(duration < 0.0f) {
			queuedPresets.Clear();
			doPreset(whichPreset);
		}
		else if((queuedPresets.Count == 0 && currentPreset != whichPreset) ||
		(queuedPresets.Count > 0 && queuedPresets[queuedPresets.Count - 1].preset != whichPreset)) {
			// The first four presets form a day cycle. Stepping forward modulo 4 from the last
			// preset queued, or the current one when the queue is empty, queues each one in
			// between, so Sunny_Day to Night_Time goes through Sunset, and going backwards wraps
			// the long way round.
			EnvironmentPreset fromPreset = queuedPresets.Count > 0 ? queuedPresets[queuedPresets.Count - 1].preset : currentPreset;
			// Enum values 0 to 3. Because fromPreset differs from whichPreset here, the break is
			// always reached: from Night_Time (2) to Sunny_Day (0), for example, queues Sunrise
			// (3) then Sunny_Day (0), each with the full duration.
			if(whichPreset <= EnvironmentPreset.Sunrise && fromPreset <= EnvironmentPreset.Sunrise) {
				for(int i = 1; i < 4; ++i) {
					TransitionData newTransition = new TransitionData {
						preset = (EnvironmentPreset)(((int)fromPreset + i) % 4),
						transitionTime = duration 
					};
					queuedPresets.Add(newTransition);
					
					// The loop stops once it reaches the target, so at most three steps are
					// queued.
					if(((int)fromPreset + i) % 4 == (int)whichPreset) {
						break;
					}
				}
			}
			else {
				// Any route that touches an icy or storm preset goes straight there in a single
				// step.
				TransitionData newTransition = new TransitionData {
					preset = whichPreset,
					transitionTime = duration 
				};
				queuedPresets.Add(newTransition);
			}
		}
	}
	
	/// <summary>
	/// Does nothing if whichPreset is already current, so a blend to the same preset is never
	/// restarted.
	/// </summary>
	private void doPreset(EnvironmentPreset whichPreset, float duration = 0.0f) {
		if(currentPreset != whichPreset) {
			currentPreset = whichPreset;
			// Zeroing the clock makes the set* calls below capture the live values as the new
			// start, so an interrupted blend continues from where it visibly is.
			transitionTime = 0.0f;
			transitionDuration = duration;
			
			// presetSounds needs an entry at every index from 0 to 7; a null entry means that
			// preset has no sound. When a clip is playing and the new preset has none, the
			// fade-out takes half the blend; otherwise it takes 0.25 s.
			bool noSound = (GetComponent<AudioSource>().isPlaying && presetSounds[(int)whichPreset] == null);
			// The callback reads the transitionDuration field when it runs, not the value at this
			// call, and the fade-in lasts 80% of it.
			GetComponent<AudioSource>().FadeOut(noSound ? transitionDuration * 0.5f : 0.25f, delegate() {
				if(presetSounds[(int)whichPreset] != null) {
					GetComponent<AudioSource>().clip = presetSounds[(int)whichPreset];
					GetComponent<AudioSource>().FadeIn(transitionDuration * 0.8f, null);
				}
			});
			
			// Each case only records starts and new targets, because transitionTime is zero;
			// Update does the blending. Only setSunVisible takes effect at once.
			switch(whichPreset) {
				case EnvironmentPreset.Sunny_Day :
					setSkyAddColor(new Color(0.0f/255.0f, 59.0f/255.0f, 135.0f/255.0f)); //vertical ramp color
					setSkyMultColor(new Color(179.0f/255.0f, 208.0f/255.0f, 218.0f/255.0f)); //horizontal ramp color
					setSunColor(new Color(233.0f/255.0f, 248.0f/255.0f, 230.0f/255.0f));
					setAmbientColor(new Color(225.0f/255.0f, 230.0f/255.0f, 230.0f/255.0f));
					setFogColor(new Color(143.0f/255.0f, 216.0f/255.0f, 236.0f/255.0f));
					setFogDensity(0.0275f);
					setCloudColor(new Color(255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f, 180.0f/255.0f));
					setCloudFogColor(new Color(211.0f/255.0f, 233.0f/255.0f, 1.0f));
					setWaterColor(new Color(0.0f, 91.0f/255.0f, 169.0f/255.0f));
					setStarsVisible(false);
					setSunVisible(true);
					setSunPosition(new Vector2(-33.0f, 50.0f));
					setSunLightDirection(new Vector3(50.0f, 45.0f, 0.0f));
					setSunLightIntensity(0.25f);
					setSnowRate(0.0f);
					setRainRate(0.0f);
					break;
				case EnvironmentPreset.Sunset :
					setSkyAddColor(new Color(211.0f/255.0f, 85.0f/255.0f, 0.0f/255.0f)); //vertical ramp color
					setSkyMultColor(new Color(243.0f/255.0f, 183.0f/255.0f, 0.0f/255.0f)); //horizontal ramp color
					setSunColor(new Color(233.0f/255.0f, 177.0f/255.0f, 36.0f/255.0f));
					setAmbientColor(new Color(120.0f/255.0f, 86.0f/255.0f, 38.0f/255.0f));
					setFogColor(new Color(1.0f, 187.0f/255.0f, 0.0f/255.0f));
					setFogDensity(0.0275f);
					setCloudColor(new Color(1.0f, 38.0f/255.0f, 0.0f/255.0f));
					setCloudFogColor(new Color(1.0f, 208.0f/255.0f, 0.0f/255.0f));
					setWaterColor(new Color(39.0f/255.0f, 202.0f/255.0f, 0.0f/255.0f));
					setStarsVisible(false);
					setSunVisible(true);
					setSunPosition(new Vector2(-23.5f, -0.5f));
					setSunLightDirection(new Vector3(25.0f, 160.0f, 10.0f));
					setSunLightIntensity(0.9f);
					setSnowRate(0.0f);
					setRainRate(0.0f);
					break;
				case EnvironmentPreset.Night_Time :
					setSkyAddColor(new Color(0.0f/255.0f, 12.0f/255.0f, 19.0f/255.0f)); //vertical ramp color
					setSkyMultColor(new Color(34.0f/255.0f, 66.0f/255.0f, 120.0f/255.0f)); //horizontal ramp color
					setSunColor(new Color(74.0f/255.0f, 136.0f/255.0f, 190.0f/255.0f));
					setAmbientColor(new Color(7.0f/255.0f, 17.0f/255.0f, 28.0f/255.0f));
					setFogColor(new Color(28.0f/255.0f, 47.0f/255.0f, 85.0f/255.0f));
					setFogDensity(0.03f);
					setCloudColor(new Color(1.0f, 1.0f, 1.0f));
					setCloudFogColor(new Color(29.0f/255.0f, 53.0f/255.0f, 97.0f/255.0f));
					setWaterColor(new Color(0.0f/255.0f, 0.0f/255.0f, 0.0f/255.0f));
					setStarsVisible(true);
					setSunVisible(true);
					setSunPosition(new Vector2(-13.5f, -30.0f));
					setSunLightDirection(new Vector3(130.0f, 40.0f, 115.0f));
					setSunLightIntensity(0.35f);
					setSnowRate(0.0f);
					setRainRate(0.0f);
					break;
				case EnvironmentPreset.Sunrise :
					setSkyAddColor(new Color(0.0f/255.0f, 199.0f/255.0f, 1.0f)); //vertical ramp color
					setSkyMultColor(new Color(1.0f, 64.0f/255.0f, 66.0f/255.0f)); //horizontal ramp color
					setSunColor(new Color(201.0f/255.0f, 151.0f/255.0f, 187.0f/255.0f));
					setAmbientColor(new Color(74.0f/255.0f, 52.0f/255.0f, 77.0f/255.0f));
					setFogColor(new Color(163.0f/255.0f, 78.0f/255.0f, 105.0f/255.0f));
					setFogDensity(0.0275f);
					setCloudColor(new Color(202.0f/255.0f, 215.0f/255.0f, 244.0f/255.0f));
					setCloudFogColor(new Color(129.0f/255.0f, 53.0f/255.0f, 97.0f/255.0f));
					setWaterColor(new Color(64.0f/255.0f, 0.0f/255.0f, 54.0f/255.0f));
					setStarsVisible(true);
					setSunVisible(false);
					setSunPosition(new Vector2(-43.0f, 100.0f));
					setSunLightDirection(new Vector3(130.0f, 40.0f, 115.0f));
					setSunLightIntensity(0.35f);
					setSnowRate(0.0f);
					setRainRate(0.0f);
					break;
				case EnvironmentPreset.Icy_Day :
					setSkyAddColor(new Color(32.0f/255.0f, 98.0f/255.0f, 128.0f/255.0f)); //vertical ramp color
					setSkyMultColor(new Color(134.0f/255.0f, 200.0f/255.0f, 217.0f/255.0f)); //horizontal ramp color
					setSunColor(new Color(216.0f/255.0f, 248.0f/255.0f, 240.0f/255.0f));
					setAmbientColor(new Color(225.0f/255.0f, 230.0f/255.0f, 230.0f/255.0f));
					setFogColor(new Color(152.0f/255.0f, 243.0f/255.0f, 1.0f));
					setFogDensity(0.0275f);
					setCloudColor(new Color(255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f, 180.0f/255.0f));
					setCloudFogColor(new Color(242.0f/255.0f, 249.0f/255.0f, 1.0f));
					setWaterColor(new Color(0.0f, 159.0f/255.0f, 169.0f/255.0f));
					setStarsVisible(false);
					setSunVisible(true);
					setSunPosition(new Vector2(-33.0f, 50.0f));
					setSunLightDirection(new Vector3(50.0f, 45.0f, 0.0f));
					setSunLightIntensity(0.25f);
					setSnowRate(0.0f);
					setRainRate(0.0f);
					break;
				case EnvironmentPreset.Icy_Night :
					setSkyAddColor(new Color(0.0f/255.0f, 12.0f/255.0f, 19.0f/255.0f)); //vertical ramp color
					setSkyMultColor(new Color(52.0f/255.0f, 53.0f/255.0f, 105.0f/255.0f)); //horizontal ramp color
					setSunColor(new Color(74.0f/255.0f, 136.0f/255.0f, 190.0f/255.0f));
					setAmbientColor(new Color(7.0f/255.0f, 17.0f/255.0f, 28.0f/255.0f));
					setFogColor(new Color(36.0f/255.0f, 42.0f/255.0f, 81.0f/255.0f));
					setFogDensity(0.03f);
					setCloudColor(new Color(148.0f/255.0f, 160.0f/255.0f, 203.0f/255.0f));
					setCloudFogColor(new Color(29.0f/255.0f, 53.0f/255.0f, 97.0f/255.0f));
					setWaterColor(new Color(0.0f/255.0f, 34.0f/255.0f, 45.0f/255.0f));
					setStarsVisible(true);
					setSunVisible(true);
					setSunPosition(new Vector2(-13.5f, -30.0f));
					setSunLightDirection(new Vector3(130.0f, 40.0f, 115.0f));
					setSunLightIntensity(0.35f);
					setSnowRate(0.0f);
					setRainRate(0.0f);
					break;
				case EnvironmentPreset.Blizzard :
					setSkyAddColor(new Color(149.0f/255.0f, 201.0f/255.0f, 209.0f/255.0f)); //vertical ramp color
					setSkyMultColor(new Color(184.0f/255.0f, 209.0f/255.0f, 218.0f/255.0f)); //horizontal ramp color
					setSunColor(new Color(109.0f/255.0f, 131.0f/255.0f, 128.0f/255.0f));
					setAmbientColor(new Color(1.0f, 1.0f, 1.0f));
					setFogColor(new Color(253.0f/255.0f, 254.0f/255.0f, 1.0f));
					setFogDensity(0.0725f);
					setCloudColor(new Color(255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f, 180.0f/255.0f));
					setCloudFogColor(new Color(1.0f, 1.0f, 1.0f));
					setWaterColor(new Color(0.0f, 159.0f/255.0f, 169.0f/255.0f));
					setStarsVisible(false);
					setSunVisible(true);
					setSunPosition(new Vector2(-33.0f, 50.0f));
					setSunLightDirection(new Vector3(50.0f, 45.0f, 0.0f));
					setSunLightIntensity(0.25f);
					// The blended snow rate climbs from its current value to 1 over the blend, so
					// spawning ramps up rather than starting at full strength.
					setSnowRate(1.0f);
					setRainRate(0.0f);
					break;
				case EnvironmentPreset.Rain_Storm :
					setSkyAddColor(new Color(101.0f/255.0f, 194.0f/255.0f, 143.0f/255.0f)); //vertical ramp color
					setSkyMultColor(new Color(95.0f/255.0f, 140.0f/255.0f, 144.0f/255.0f)); //horizontal ramp color
					setSunColor(new Color(69.0f/255.0f, 178.0f/255.0f, 96.0f/255.0f));
					setAmbientColor(new Color(169.0f/255.0f, 212.0f/255.0f, 209.0f/255.0f));
					setFogColor(new Color(118.0f/255.0f, 223.0f/255.0f, 192.0f/255.0f));
					setFogDensity(0.045f);
					setCloudColor(new Color(216.0f/255.0f, 247.0f/255.0f, 1.0f, 180.0f/255.0f));
					setCloudFogColor(new Color(1.0f, 1.0f, 1.0f));
					setWaterColor(new Color(44.0f/255.0f, 1.0f, 188.0f/255.0f));
					setStarsVisible(false);
					setSunVisible(true);
					setSunPosition(new Vector2(-33.0f, 50.0f));
					setSunLightDirection(new Vector3(50.0f, 45.0f, 0.0f));
					setSunLightIntensity(0.35f);
					setSnowRate(0.0f);
					// Every other case sets both rates to 0, so leaving a storm ramps its rate
					// back down the same way.
					setRainRate(1.0f);
					break;
			}
		}
	}
	
	/// <summary>
	/// Pattern shared by the set* methods below. At clock zero, read the live value into the start
	/// field and store the argument as the target. At any other time, ignore the argument and write
	/// the blend of start and stored target.
	/// </summary>
	private void setSkyAddColor(Color thisColor) {
		if(transitionTime == 0.0f) {
			skyAddColorStart = sky.GetComponent<Renderer>().material.color;
			skyAddColor = thisColor;
			return;
		}
		// interval eases the blend, and only RGB is blended, so alpha comes out as 1. The cloud
		// color also blends its alpha, for the 180/255 in the presets.
		Color temp = new Color(Mathf.Lerp(skyAddColorStart.r, skyAddColor.r, interval),
					   Mathf.Lerp(skyAddColorStart.g, skyAddColor.g, interval),
					   Mathf.Lerp(skyAddColorStart.b, skyAddColor.b, interval));
		sky.GetComponent<Renderer>().material.color = temp;
	}
	private void setSkyMultColor(Color thisColor) {
		if(transitionTime == 0.0f) {
			skyMultColorStart = sky.GetComponent<Renderer>().material.GetColor("_Color2");
			skyMultColor = thisColor;
			return;
		}
		Color temp = new Color(Mathf.Lerp(skyMultColorStart.r, skyMultColor.r, interval),
					   Mathf.Lerp(skyMultColorStart.g, skyMultColor.g, interval),
					   Mathf.Lerp(skyMultColorStart.b, skyMultColor.b, interval));
		sky.GetComponent<Renderer>().material.SetColor("_Color2", temp);
	}
	private void setSunColor(Color thisColor) {
		if(transitionTime == 0.0f) {
			sunColorStart = sunLight.color;
			sunColor = thisColor;
			return;
		}
		Color temp = new Color(Mathf.Lerp(sunColorStart.r, sunColor.r, interval),
					   Mathf.Lerp(sunColorStart.g, sunColor.g, interval),
					   Mathf.Lerp(sunColorStart.b, sunColor.b, interval));
		sunLight.color = temp;
	}
	/// <summary>
	/// Ambient and fog write the global RenderSettings, so they affect the whole scene rather than
	/// one object.
	/// </summary>
	private void setAmbientColor(Color thisColor) {
		if(transitionTime == 0.0f) {
			ambientColorStart = RenderSettings.ambientLight;
			ambientColor = thisColor;
			return;
		}
		RenderSettings.ambientLight = new Color(Mathf.Lerp(ambientColorStart.r, ambientColor.r, interval),
					   				Mathf.Lerp(ambientColorStart.g, ambientColor.g, interval),
					   				Mathf.Lerp(ambientColorStart.b, ambientColor.b, interval));
	}
	private void setFogColor(Color thisColor) {
		if(transitionTime == 0.0f) {
			fogColorStart = RenderSettings.fogColor;
			fogColor = thisColor;
			return;
		}
		RenderSettings.fogColor = new Color(Mathf.Lerp(fogColorStart.r, fogColor.r, interval),
					     			Mathf.Lerp(fogColorStart.g, fogColor.g, interval),
					     			Mathf.Lerp(fogColorStart.b, fogColor.b, interval));
	}
	private void setFogDensity(float thisDensity) {
		if(transitionTime == 0.0f) {
			fogDensityStart = RenderSettings.fogDensity;
			fogDensity = thisDensity;
			return;
		}
		RenderSettings.fogDensity = Mathf.Lerp(fogDensityStart, fogDensity, interval);
	}
	private void setCloudColor(Color thisColor) {
		if(transitionTime == 0.0f) {
			cloudColorStart = clouds.GetComponent<Renderer>().material.color;
			cloudColor = thisColor;
			return;
		}
		Color temp = new Color(Mathf.Lerp(cloudColorStart.r, cloudColor.r, interval),
					   Mathf.Lerp(cloudColorStart.g, cloudColor.g, interval),
					   Mathf.Lerp(cloudColorStart.b, cloudColor.b, interval),
					   Mathf.Lerp(cloudColorStart.a, cloudColor.a, interval));
		clouds.GetComponent<Renderer>().material.color = temp;
	}
	private void setCloudFogColor(Color thisColor) {
		if(transitionTime == 0.0f) {
			cloudFogColorStart = clouds.GetComponent<Renderer>().material.GetColor("_FogColor");
			cloudFogColor = thisColor;
			return;
		}
		Color temp = new Color(Mathf.Lerp(cloudFogColorStart.r, cloudFogColor.r, interval),
					   Mathf.Lerp(cloudFogColorStart.g, cloudFogColor.g, interval),
					   Mathf.Lerp(cloudFogColorStart.b, cloudFogColor.b, interval));
		clouds.GetComponent<Renderer>().material.SetColor("_FogColor", temp);
	}
	private void setWaterColor(Color thisColor) {
		if(transitionTime == 0.0f) {
			waterColorStart = water.GetComponent<Renderer>().material.GetColor("_HorizonColor");
			waterColor = thisColor;
			return;
		}
		Color temp = new Color(Mathf.Lerp(waterColorStart.r, waterColor.r, interval),
					   Mathf.Lerp(waterColorStart.g, waterColor.g, interval),
					   Mathf.Lerp(waterColorStart.b, waterColor.b, interval));
		
		water.GetComponent<Renderer>().material.SetColor("_HorizonColor", temp);
	}
	/// <summary>
	/// Visibility is blended as 0 or 1 through the eased interval into _Alpha. The renderer is
	/// switched off only when that value is exactly 0, so a fade-out keeps it on until the blend
	/// ends; true to false at interval 0.25 gives alpha 0.75.
	/// </summary>
	private void setStarsVisible(bool isVisible) {
		if(transitionTime == 0.0f) {
			starsVisibleStart = stars.GetComponent<Renderer>().enabled;
			starsVisible = isVisible;
			return;
		}
		float alpha = Mathf.Lerp(Convert.ToSingle(starsVisibleStart), Convert.ToSingle(starsVisible), interval);
	
		if(alpha == 0.0f) {
			stars.GetComponent<Renderer>().enabled = false;
		}
		else {
			stars.GetComponent<Renderer>().enabled = true;
			stars.GetComponent<Renderer>().material.SetFloat("_Alpha", alpha);
		}
	}
	/// <summary>
	/// Not blended: the sun plane appears or disappears the moment a preset starts, and every
	/// Update call reapplies the target.
	/// </summary>
	private void setSunVisible(bool isVisible) {
		sun.GetComponent<Renderer>().enabled = isVisible;
		sunVisible = isVisible;
	}
	/// <summary>
	/// Only x and y are blended; z is kept from the current transform.
	/// </summary>
	private void setSunPosition(Vector2 position) {
		if(transitionTime == 0.0f) {
			sunPositionStart = new Vector2(sun.transform.position.x, sun.transform.position.y);
			sunPosition = position;
			return;
		}
		Vector3 temp = new Vector3(Mathf.Lerp(sunPositionStart.x, sunPosition.x, interval),
					   			  	Mathf.Lerp(sunPositionStart.y, sunPosition.y, interval),
					   			  	sun.transform.position.z);
		sun.transform.position = temp;
	}
	/// <summary>
	/// Each Euler component is blended on its own, with no wrapping at 360. The start is read back
	/// from eulerAngles, which may return a different but equivalent triple than was set, and the
	/// blend follows those numbers.
	/// </summary>
	private void setSunLightDirection(Vector3 direction) {
		if(transitionTime == 0.0f) {
			sunLightDirectionStart = sunLight.transform.eulerAngles;
			sunLightDirection = direction;
			return;
		}
		Vector3 temp = new Vector3(Mathf.Lerp(sunLightDirectionStart.x, sunLightDirection.x, interval),
					   			   Mathf.Lerp(sunLightDirectionStart.y, sunLightDirection.y, interval),
					   			   Mathf.Lerp(sunLightDirectionStart.z, sunLightDirection.z, interval));
		sunLight.transform.eulerAngles = temp;
	}
	/// <summary>
	/// Intensity and the weather rates use the plain linear ratio, not the eased interval. A
	/// quarter of the way through the blend this gives 0.25 rather than about 0.15.
	/// </summary>
	private void setSunLightIntensity(float intensity) {
		if(transitionTime == 0.0f) {
			sunLightIntensityStart = sunLight.intensity;
			sunLightIntensity = intensity;
			return;
		}
		float temp = Mathf.Lerp(sunLightIntensityStart, sunLightIntensity, transitionTime / transitionDuration);
		sunLight.intensity = temp;
	}
	/// <summary>
	/// Eases the linear ratio t = time / duration with sin(πt − π/2)/2 + 1/2: t = 0 gives 0, t =
	/// 0.25 about 0.146, t = 0.5 gives 0.5 and t = 1 gives 1. The set* methods reach it only when
	/// transitionTime is nonzero, and by then Update has already replaced a zero duration with
	/// 0.01.
	/// </summary>
	private float interval {
		get{
			return Mathf.Sin(Mathf.PI * (transitionTime / transitionDuration) - Mathf.PI * 0.5f) * 0.5f + 0.5f;
		}
	}
	/// <summary>
	/// The start is the private blended snowRate, not a scene value, while the public
	/// currentSnowRate keeps the target. For example, going from 0 toward Blizzard's 1 over 4 s,
	/// snowRate is 0.25 after 1 s.
	/// </summary>
	private void setSnowRate(float rate) {
		if(transitionTime == 0.0f) {
			snowRateStart = snowRate;
			currentSnowRate = rate;
			return;
		}
		float temp = Mathf.Lerp(snowRateStart, currentSnowRate, transitionTime / transitionDuration);
		snowRate = temp;
	}
	private void setRainRate(float rate) {
		if(transitionTime == 0.0f) {
			rainRateStart = rainRate;
			currentRainRate = rate;
			return;
		}
		float temp = Mathf.Lerp(rainRateStart, currentRainRate, transitionTime / transitionDuration);
		rainRate = temp;
	}
}
