/*
 * Static helpers that play named menu sounds through the AudioManager singleton. The slider sound
 * keeps its AudioSource so that repeated calls do not stack copies of the sound.
 */
using UnityEngine;

public class AudioHelper
{
	public static void PlayMenuSound(string sound)
	{
		SceneSingleton<AudioManager>.Instance.playSoundUnitByName(sound, 1f, false);
	}

	public static void PlayUIMove()
	{
		AudioHelper.PlayMenuSound("UImoveOption");
	}

	public static void PlayUISelect()
	{
		AudioHelper.PlayMenuSound("UIselectOption");
	}

	public static void PlayUIBack()
	{
		AudioHelper.PlayMenuSound("UIback");
	}

	public static void PlayUIMoveWeak()
	{
		AudioHelper.PlayMenuSound("UImoveWeak");
	}

	public static void PlayUISelectStrong()
	{
		AudioHelper.PlayMenuSound("UIselectStrong");
	}

	public static void PlaySlider(bool _bPlayMultiple = false)
	{
		// A new slider sound starts only when none has played yet or the last one has finished,
		// unless _bPlayMultiple forces another.
		if ((AudioHelper.m_sliderSound == null || !AudioHelper.m_sliderSound.isPlaying) || _bPlayMultiple)
		{
			AudioHelper.m_sliderSound = SceneSingleton<AudioManager>.Instance.playSoundUnitByName("UImoveOption", 1f, false);
		}
	}

	/// <summary>
	/// The source returned by the last slider sound, shared by all callers.
	/// </summary>
	private static AudioSource m_sliderSound;
}
