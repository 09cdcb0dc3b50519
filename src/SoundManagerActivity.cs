/*
 * Loads each clip listed in names from Resources once, on first use, and plays sound effects on a
 * pool of AudioSources that grows as needed, while a separate source holds the music. PlaySound
 * and PlayMusic call init themselves, so nothing has to open the activity first. The public ids
 * index names and clips, so each id must match its position in names.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays the game's sounds by id, an AudioSource per playing sound, and one music track.
/// </summary>
public class SoundManagerActivity : Activity
{
	protected static SoundManagerActivity _instance = null;

	public static int click = 0;
	public static int alert = 1;
	public static int bell = 2;
	public static int break_crystal = 3;
	public static int character_au = 4;
	public static int coin_decrease = 5;
	public static int coin_increase = 6;
	public static int drop_bag = 7;
	public static int enemy_notify = 8;
	public static int foliage = 9;
	public static int frog = 10;
	public static int heart = 11;
	public static int impact = 12;
	public static int poof = 13;
	public static int rock_drop = 14;
	public static int spaceship1 = 15;
	public static int spaceship2 = 16;
	public static int step1 = 17;
	public static int step2 = 18;
	public static int step3 = 19;
	public static int step4 = 20;
	public static int take_water = 21;
	public static int torch_off = 22;
	public static int tree_grow = 23;
	public static int wish = 24;
	public static int wood = 25;
	public static int music_ambient = 26;
	public static int music_enemies = 27;

	// Resource names under Sounds/, indexed by id.
	private static readonly string[] names = {"click", "alert", "bell", "break_crystal", "character_au",
		"coin_decrease", "coin_increase", "drop_bag", "enemy_notify", "foliage", "frog", "heart", "impact", "poof",
		"rock_drop", "spaceship1", "spaceship2", "step1", "step2", "step3", "step4", "take_water", "torch_off",
		"tree_grow", "wish", "wood", "music_ambient", "music_enemies"};

	private AudioClip[] clips;
	private List<AudioSource> sources = new List<AudioSource>();
	private AudioSource music_source;

	public static SoundManagerActivity getInstance()
	{
		if (_instance == null)
			_instance = create<SoundManagerActivity>();
		return _instance;
	}

	public override bool init()
	{
		// A second call returns early, so the clips and the music source are built only once.
		if (_state == State.OPENED || _state == State.OPENING)
			return true;
		clips = new AudioClip[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			clips[i] = Resources.Load<AudioClip>("Sounds/" + names[i]);
		}
		// Music has its own source, kept out of sources, so effects never reuse or stop it.
		music_source = gameObject.AddComponent<AudioSource>();
		setState = State.OPENED;
		return true;
	}

	/// <summary>
	/// Reuses a source whose sound has ended, else adds one.
	/// </summary>
	public void PlaySound(int id, float delay = 0f, bool loop = false, float volume = 1f)
	{
		init();
		// A source is reused only once its clip has stopped; a looping sound keeps its source
		// until StopSound.
		AudioSource source = sources.Find(s => !s.isPlaying);
		if (source == null)
		{
			source = gameObject.AddComponent<AudioSource>();
			sources.Add(source);
		}
		source.clip = clips[id];
		source.loop = loop;
		source.volume = volume;
		if (delay > 0f)
			source.PlayDelayed(delay);
		else
			source.Play();
	}

	public void StopSound(int id, bool all)
	{
		foreach (AudioSource source in sources)
		{
			// Matches by clip, so with all false only the first playing source of that sound
			// stops.
			if (source.isPlaying && source.clip == clips[id])
			{
				source.Stop();
				if (!all)
					return;
			}
		}
	}

	public bool IsPlayingSound(int id)
	{
		return sources.Exists(s => s.isPlaying && s.clip == clips[id]);
	}

	/// <summary>
	/// The new track replaces the old one at once; with a fade its volume rises from 0 over fade s.
	/// </summary>
	public void PlayMusic(int id, float fade, bool loop, float volume)
	{
		init();
		// Stops a fade still running from an earlier track, so it can't change the new track's
		// volume.
		StopAllCoroutines();
		music_source.Stop();
		music_source.clip = clips[id];
		music_source.loop = loop;
		music_source.volume = fade > 0f ? 0f : volume;
		music_source.Play();
		if (fade > 0f)
			StartCoroutine(FadeIn(fade, volume));
	}

	IEnumerator FadeIn(float fade, float volume)
	{
		float ini_time = Time.time;
		while (Time.time - ini_time < fade)
		{
			// Linear ramp: with fade 2 and volume 0.8, one second in gives 0.4.
			music_source.volume = volume * (Time.time - ini_time) / fade;
			yield return null;
		}
		// The loop ends just short of fade, so the target volume is set exactly here.
		music_source.volume = volume;
	}
}
