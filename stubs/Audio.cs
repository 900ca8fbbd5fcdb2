// Stand-in for the Unity engine (Unity is not here): the speaker prints what it plays; a clip
// plays for its length in game time.
namespace UnityEngine
{
	public enum FFTWindow
	{
		BlackmanHarris
	}

	public class AudioClip : Object
	{
		/// <summary>Seconds; every clip here is silent.</summary>
		public float length { get; internal set; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		private bool m_Playing;
		private float m_StartTime;

		public void Play()
		{
			m_Playing = clip != null;
			m_StartTime = Time.time;
			if (clip != null)
			{
				Debug.Log("Audio: " + clip.name + " volume " + volume.ToString("0.##") + " pitch " + pitch.ToString("0.##"));
			}
		}

		public void Stop()
		{
			m_Playing = false;
		}

		/// <summary>Seconds into the clip.</summary>
		public float time
		{
			get
			{
				if (!isPlaying)
				{
					return 0f;
				}
				float t = (Time.time - m_StartTime) * Mathf.Abs(pitch);
				return loop ? t % clip.length : t;
			}
		}

		public bool isPlaying
		{
			get
			{
				if (!m_Playing || clip == null || !this)
				{
					return false;
				}
				if (!loop && (Time.time - m_StartTime) * Mathf.Abs(pitch) >= clip.length)
				{
					m_Playing = false;
				}
				return m_Playing;
			}
		}

		/// <summary>Every clip is silent, so the spectrum is zeros.</summary>
		public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
		{
			System.Array.Clear(samples, 0, samples.Length);
		}
	}
}
