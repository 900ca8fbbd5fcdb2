/*
 * Plays the 7 soundtrack clips loaded from Resources in shuffled order and publishes RotatingValue
 * and ScalingValue for Dance. Read is invoked 18 times a second and takes the next precomputed
 * spectrum average of the current song from SongValues. When a sound effect is playing, its
 * averages are read after the song's and overwrite them for that tick. Other code uses the static
 * Soundtrack, SetVolume and PlayNext, so Start must have run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Analysis :  MonoBehaviour
{
	public static AudioSource Soundtrack;

	private float[] m_Spectrum;
	private float m_RangeSetter;
	private const int SIGNAL_BUFFER_LENGTH = 0x2000;
	private float m_SignalFraction;
	private float m_SpectrumAverage;
	private float m_Timer;
	public static float RotatingValue;
	public static float ScalingValue;
	private AudioClip[] m_Soundtracks;
	private int m_PlaylistIterator;
	private const int NUM_OF_TRACKS= 7;
	public static float SoundtrackVolume;
	List<int> m_AvailableTracks;
	SongValues m_SongValues;
	int m_SongAverageIterator;
	int m_EffectAverageIterator;
	int m_PreviousEffect = 0;
	public  static bool TimeOut = false;
	public static bool Skip = false;
	bool m_StopDance = false;

	void Start ()
	{
		m_AvailableTracks = new List<int>();

		m_Spectrum = new float[SIGNAL_BUFFER_LENGTH];
		ScalingValue = 0.0f;
		RotatingValue = 0.0f;
		m_SignalFraction = 0.0001220703125f;
		// This is close to ln 10, so Log(average + 10) minus it is near 0 for a small average.
		// With an average of 0 it gives about 0.85 after the multiplication by 10000, and a
		// ScalingValue of about 0.97.
		m_RangeSetter = 2.3025f;
		Soundtrack = GetComponent<AudioSource>();
		m_Soundtracks = new AudioClip[NUM_OF_TRACKS];
		for(int i= 0; i < m_Soundtracks.Length; i++)
		{
			m_Soundtracks[i] = (AudioClip)Resources.Load("Sounds/Soundtracks/"+i);
		}
		for(int i = 0; i < NUM_OF_TRACKS; i++)
		{
			m_AvailableTracks.Add(i);
		}

		// Each 25 points of HIGHSCORE unlocks one more opening choice, up to 4; a score of 60
		// gives 3, so the choice is 0, 2 or 5.
		int[] choices = new int[4];
		choices[0] = 0;
		choices[1] = 2;
		choices[2] = 5;
		choices[3] = 1;

		int unlockedChoices = PlayerPrefs.GetInt("HIGHSCORE")/25 + 1;
		unlockedChoices = Mathf.Min(4, unlockedChoices);

		// Random.Range with int bounds excludes the upper bound, so unlockedChoices 1 always picks
		// choices[0].
		int openingTrack = choices[UnityEngine.Random.Range(0,unlockedChoices)];
		
		// Here the pool still holds 0 to 6 in order, so a track number used as a pool index picks
		// that same track.
		m_PlaylistIterator = m_AvailableTracks[openingTrack];
		m_AvailableTracks.Remove(m_AvailableTracks[openingTrack]);
		if(Soundtrack != null)
		{
			Soundtrack.clip = m_Soundtracks[openingTrack];
			Soundtrack.Play();	
			// The clip's base volume is stored before muting; SetVolume always scales from this
			// base, and MusicOff of 1 gives zero volume.
			SoundtrackVolume = Soundtrack.volume;
			Soundtrack.volume *= (1 - Account.Instance.MusicOff());
			SetVolume(0.9f);
		}

		m_SongValues = new SongValues();
		// The repeat interval of 1/18 second sets the rate at which the precomputed averages are
		// stepped through.
		this .InvokeRepeating("Read", 0.0f, 0.0555555556f);
	}

	public static void SetVolume(float volume)
	{
		Soundtrack.volume = volume*SoundtrackVolume*(1 - Account.Instance.MusicOff());
	}

	public static void PlayNext()
	{
		Skip = true;
	}

	void Read()
	{
		// While the game is globally paused, the playlist and the average indexes do not advance.
		if ( GameManager.CurrentGameState == GameManager.GameState.GlobalPause )
		{
			return;
		}
		if(Soundtrack != null)
		{
			// A new track is drawn at random from the pool when the clip ends or PlayNext has set
			// Skip.
			if(!Soundtrack.isPlaying || Skip)
			{
				Skip = false;
				int poolIndex = UnityEngine.Random.Range(0, m_AvailableTracks.Count);
				m_PlaylistIterator = m_AvailableTracks[poolIndex];
				m_AvailableTracks.Remove(m_AvailableTracks[poolIndex]);
				// When the pool empties it is refilled with every track and the track just drawn
				// is taken out again, so it plays now and not twice in the new cycle.
				if(m_AvailableTracks.Count == 0)
				{
					for(int i = 0; i < NUM_OF_TRACKS; i++)
					{
						m_AvailableTracks.Add(i);
					}
					poolIndex = m_PlaylistIterator;
					m_PlaylistIterator = m_AvailableTracks[poolIndex];
					// Remove(int) removes the value, which equals its index only because the list
					// was just refilled in order.
					m_AvailableTracks.Remove(poolIndex);
				}
				Soundtrack.clip = m_Soundtracks[m_PlaylistIterator];
				Soundtrack.Play();	
				m_SongAverageIterator = 0;
			}
		}

		if(Soundtrack != null && Soundtrack.isPlaying && Soundtrack.time > 0.0f)
		{
			if (!m_StopDance)
			{
				m_SpectrumAverage = m_SongValues.Songs[m_PlaylistIterator].AverageValues[m_SongAverageIterator];
				
				RotatingValue = m_SpectrumAverage*10000;
				
				ScalingValue = (Mathf.Log(m_SpectrumAverage+10.0f) - m_RangeSetter)*10000;
				
				ScalingValue = 1 + (ScalingValue-1)*0.2f;
			}
			else
			{
				ScalingValue = 1;
				RotatingValue = 0;
			}
			// The index runs from 0 to Length-2 and then wraps to 0.
			m_SongAverageIterator++;
			if ( m_SongAverageIterator == m_SongValues.Songs[m_PlaylistIterator].AverageValues.Length-1)
			{
				m_SongAverageIterator = 0;
			}
		}

		if ( AudioManager.Instance.FxPlaying() )
		{
			// A different effect restarts its table from the first entry.
			if ( AudioManager.Instance.FxInPlay != m_PreviousEffect )
			{
				m_EffectAverageIterator = 0;
			}

			if (!m_StopDance)
			{
				m_SpectrumAverage = m_SongValues.Effects[AudioManager.Instance.FxInPlay].AverageValues[m_EffectAverageIterator];
				
				RotatingValue = m_SpectrumAverage*10000;
				
				ScalingValue = (Mathf.Log(m_SpectrumAverage+10.0f) - m_RangeSetter)*10000;
				
				ScalingValue = 1 + (ScalingValue-1)*0.2f;
			}
			else
			{
				ScalingValue = 1;
				RotatingValue = 0;
			}	
			
			
			m_EffectAverageIterator++;
			if ( m_EffectAverageIterator == m_SongValues.Effects[AudioManager.Instance.FxInPlay].AverageValues.Length-1)
			{
				m_EffectAverageIterator = 0;
			}

			m_PreviousEffect = AudioManager.Instance.FxInPlay;
		}
	}

	/// <summary>
	/// Instead of the tables, this measures the live FFT of the playing effect or soundtrack, then
	/// maps it with the same formulas. When the soundtrack has stopped it also advances the
	/// playlist; on a refill it removes track 0.
	/// </summary>
	void Analyze ()
	{
		if ( AudioManager.Instance.FxPlaying() )
		{
			m_SpectrumAverage = 0;
			AudioManager.Instance.CurrentSound.GetSpectrumData(m_Spectrum, 0, FFTWindow.BlackmanHarris);
		}
		else if(Soundtrack != null && Soundtrack.isPlaying)
		{
			Soundtrack.GetSpectrumData(m_Spectrum, 0, FFTWindow.BlackmanHarris);
		}
		
		for ( int i = 0; i < SIGNAL_BUFFER_LENGTH; ++i )
		{
			m_SpectrumAverage += m_Spectrum[i];
		}


		if(Soundtrack != null && !Soundtrack.isPlaying)
		{
			int poolIndex = UnityEngine.Random.Range(0, m_AvailableTracks.Count);
			m_PlaylistIterator = m_AvailableTracks[poolIndex];
			m_AvailableTracks.Remove(m_AvailableTracks[poolIndex]);
			if(m_AvailableTracks.Count == 0)
			{
				for(int i = 0; i < NUM_OF_TRACKS; i++)
				{
					m_AvailableTracks.Add(i);
				}
				poolIndex = 0;
				m_PlaylistIterator = m_AvailableTracks[poolIndex];
				m_AvailableTracks.Remove(poolIndex);
			}
			Soundtrack.clip = m_Soundtracks[m_PlaylistIterator];
			Soundtrack.Play();
		}
		
		m_SpectrumAverage = m_SpectrumAverage*m_SignalFraction;
		
		RotatingValue = m_SpectrumAverage*10000;
		
		ScalingValue = (Mathf.Log(m_SpectrumAverage+10.0f) - m_RangeSetter)*10000;
		
		ScalingValue = 1 + (ScalingValue-1)*0.2f;
	}
}
