using UnityEngine;

/// <summary>
/// Plays the sound effects. Every effect has its own AudioSource on the "AudioManager" object, so
/// effects can overlap. SfxVolume (1 or 0, from the options) is the volume of all of them. Init
/// must run before anything is played; Update runs in the main game.
/// </summary>
public class AudioManager
{
    private static AudioManager s_Instance;
    public static AudioManager Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new AudioManager();
            }
            return s_Instance;
        }
    }

    public enum GameAudio
    {
        AddLife,
        BallDrums,
        BallSound,
        BombLeft,
        BonusRound,
        Bubble,
        CoinCollect,
        CoinsGoUp,
        CoinsStop,
        Drumroll,
        EndSpinSound,
        ExtraOn,
        Fireworks,
        GiftOpen,
        NewHighScore,
        Purchase,
        Reload,
        ShuffleOff,
        ShuffleOn,
        SignHit,
        Switch
    }

    // The effect that Analysis dances to: FxInPlay is its slot in SongValues.Effects and
    // CurrentSound the source that plays it.
    public int FxInPlay;
    public AudioSource CurrentSound;

    private GameObject m_AudioObject;
    private AudioSource[] m_Effects;        // one per GameAudio, clip "Sounds/" + its name
    private AudioSource m_Click;
    private AudioSource m_BasketPop;
    private AudioSource m_Spin;
    private AudioSource[] m_FxSources;      // the sources of SongValues.Effects slots 0 to 4

    public void Init()
    {
        m_AudioObject = new GameObject("AudioManager");

        m_Effects = new AudioSource[System.Enum.GetValues(typeof(GameAudio)).Length];
        for (int i = 0; i < m_Effects.Length; i++)
        {
            m_Effects[i] = AddSource("Sounds/" + (GameAudio)i);
        }
        // The coin count-up and the coin-flip spin last until their Stop call.
        m_Effects[(int)GameAudio.CoinsGoUp].loop = true;
        m_Click = AddSource("Sounds/Click");
        m_BasketPop = AddSource("Sounds/BasketPop");
        m_Spin = AddSource("Sounds/Spin");
        m_Spin.loop = true;

        // Effects holds the spectra of five effects, about 18 values a second. By length and
        // shape: 0 (0.6 s, loud from the first value) is the score hitting the sign, still heard
        // while the sign dances after the score's half-second flight; 1 (0.4 s, quick rise and
        // fall) is the basket's pop; 2 (1 s, two bursts) the drums; 3 (0.55 s, swelling) the
        // added life; 4 (0.33 s, the quietest) a collected coin.
        m_FxSources = new AudioSource[] {
            m_Effects[(int)GameAudio.SignHit],
            m_BasketPop,
            m_Effects[(int)GameAudio.BallDrums],
            m_Effects[(int)GameAudio.AddLife],
            m_Effects[(int)GameAudio.CoinCollect]
        };

        // SoundOff is 1 when the player switched the sound off in the options.
        SfxVolume = 1 - Account.Instance.SoundOff();
    }

    private AudioSource AddSource(string path)
    {
        AudioSource source = m_AudioObject.AddComponent<AudioSource>();
        source.clip = (AudioClip)Resources.Load(path);
        return source;
    }

    public float SfxVolume
    {
        set
        {
            foreach (AudioSource source in m_AudioObject.GetComponentsInChildren<AudioSource>())
            {
                source.volume = value;
            }
        }
    }

    public void Update()
    {
        // The coin-flip spin slows down with the slowed time.
        if (m_Spin.isPlaying)
        {
            m_Spin.pitch = Time.timeScale;
        }
    }

    /// <summary>
    /// A pitch of 0 plays the effect at its own pitch.
    /// </summary>
    public void Play(GameAudio audio, float pitch)
    {
        if (pitch == 0f)
        {
            pitch = 1f;
        }
        PlaySource(m_Effects[(int)audio], pitch);
    }

    public void PlayClick()
    {
        PlaySource(m_Click, 1f);
    }

    public void PlayBasketPop(float pitch)
    {
        PlaySource(m_BasketPop, pitch);
    }

    public void PlaySpin()
    {
        PlaySource(m_Spin, Time.timeScale);
    }

    public void StopSpin()
    {
        m_Spin.Stop();
    }

    public void StopCoinCount()
    {
        m_Effects[(int)GameAudio.CoinsGoUp].Stop();
    }

    /// <summary>
    /// BallSound becomes the sound of the ball that TigerManager has just made.
    /// </summary>
    public void SetBallSound()
    {
        m_Effects[(int)GameAudio.BallSound].clip = (AudioClip)Resources.Load("Sounds/Balls/" + TigerManager.Instance.BallName);
    }

    public bool FxPlaying()
    {
        return CurrentSound != null && CurrentSound.isPlaying;
    }

    private void PlaySource(AudioSource source, float pitch)
    {
        source.pitch = pitch;
        source.Play();
        int slot = System.Array.IndexOf(m_FxSources, source);
        if (slot >= 0)
        {
            FxInPlay = slot;
            CurrentSound = source;
        }
    }
}
