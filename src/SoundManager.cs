using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's sound: one BGM, one jingle, one voice and a pool of SE sources. Clips are loaded by name
/// through the ResourceManager (BGM from Sound/BGM, SE from Sound/SE, voices from Sound/Voice) and kept
/// until the cache is cleared. Volumes are the options' BGM, SE and voice volumes times the rates that
/// scenes set for a while (a boss lowering the BGM, a web page muting the game).
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
	public enum BGM
	{
		NONE = -1,
		Null = 0,
		Title,
		Area,
		Menu,
		World02,
		Music29,
	}

	public enum SE
	{
		decide,
		cancel,
		count,
		text,
		off,
		down,
		damage,
		recover,
		gold,
		get1,
		get2,
		lune_get,
		soul_open,
		build,
		bukigacha_open,
		result_star,
		second_awake,
		sitInHotSprings,
		standInHotSprings,
		jc_attack_se,
		sword_hit_large,
		lance_hit_large,
		hammer_hit_large,
		magic_hit_large,
		berserker_hit_large,
		fat_damaged,
		sqrt_damaged,
		parfect_damaged,
		ExploreSE1,
		ExploreSE2,
		ExploreSE3,
		ExploreSE4,
		ExploreSE5,
		ExploreSE6,
		ExploreSE7,
		ExploreSE8,
		ExploreSE9,
		ExploreSE10,
		ExploreCutSuccess,
		ExploreCutFail,
		ExploreCutMonster,
	}

	public enum JINGLE
	{
		Levelup,
		Rankup,
		Build_lvup,
		Build_done,
		Result_itemget,
		Challenge,
		Continue_alone,
		Missionfaild,
	}

	/// <summary>Voice lines of a character; the numbers are the ones the action data names.</summary>
	public enum VoiceType
	{
		Appear = 1,
		Return,
		Rest,
		Damage1,
		Damage2,
		Damage3,
		Bath,
		BatonTouchActive,
		Compose,
		EventVoice,
	}

	/// <summary>SE names of monsters' direct actions.</summary>
	public static class DirectActionSe
	{
		public const string se_as_11002202_e = "se_as_11002202_e";
	}

	/// <summary>A BGM as it was asked for.</summary>
	public struct BgmRequest
	{
		public string bgmName;
		public bool isLoop;
	}

	private const int SE_SOURCE_NUM = 8;
	private const string VOICE_PATH = "Sound/Voice/vo_{0}_{1}.wav";

	/// <summary>Name of the BGM playing now; empty when none plays.</summary>
	public string m_CurrentBgm = string.Empty;
	/// <summary>Name of the last BGM that played; kept after it stops.</summary>
	public string m_LastBgm = string.Empty;

	private BgmRequest? m_LastBgmRequest;
	private AudioSource m_BgmSource;
	private AudioSource m_JingleSource;
	private AudioSource m_VoiceSource;
	private readonly List<AudioSource> m_SESources = new List<AudioSource>();
	private readonly Dictionary<string, AudioClip> m_ClipCache = new Dictionary<string, AudioClip>();
	private string m_CurrentJingle = string.Empty;
	private float m_BgmVolumeRate = 1f;
	private float m_SoundVolumeRate = 1f;
	private Coroutine m_BgmFade;

	public BgmRequest? LastBgmRequest
	{
		get { return m_LastBgmRequest; }
	}

	protected override void Awake()
	{
		base.Awake();
		m_BgmSource = CreateSource("BGM");
		m_JingleSource = CreateSource("Jingle");
		m_VoiceSource = CreateSource("Voice");
		for (int i = 0; i < SE_SOURCE_NUM; i++)
		{
			m_SESources.Add(CreateSource("SE" + i));
		}
	}

	private AudioSource CreateSource(string name)
	{
		var go = new GameObject(name);
		go.transform.parent = transform;
		var source = go.AddComponent<AudioSource>();
		source.playOnAwake = false;
		return source;
	}

	#region BGM

	public void Play(BGM bgm, bool loop = true, Action onComplete = null)
	{
		if (bgm == BGM.NONE || bgm == BGM.Null)
		{
			StopBGM(0f);
			return;
		}
		Play(bgm.ToString(), loop, onComplete, false);
	}

	/// <summary>
	/// Plays a sound by name: a BGM if the name is one, else an SE. A BGM that already plays goes on
	/// unless force is set.
	/// </summary>
	public void Play(string name, bool loop = false, Action onComplete = null, bool force = false)
	{
		if (string.IsNullOrEmpty(name)) return;
		if (!IsBgmName(name))
		{
			PlaySE(name, loop);
			Util.SafeInvoke(onComplete);
			return;
		}

		m_LastBgmRequest = new BgmRequest { bgmName = name, isLoop = loop };
		if (!force && m_CurrentBgm == name && m_BgmSource.isPlaying)
		{
			Util.SafeInvoke(onComplete);
			return;
		}
		StartBgm(name, loop);
		Util.SafeInvoke(onComplete);
	}

	/// <summary>Plays the BGM from its start even if it already plays.</summary>
	public void PlayWithoutCheck(string bgmName, bool loop, Action onComplete = null)
	{
		Play(bgmName, loop, onComplete, true);
	}

	/// <summary>Stops the BGM, fading it out over fadeTime seconds.</summary>
	public void StopBGM(float fadeTime = 0.5f)
	{
		if (m_BgmFade != null)
		{
			StopCoroutine(m_BgmFade);
			m_BgmFade = null;
		}
		m_CurrentBgm = string.Empty;
		if (fadeTime <= 0f || !m_BgmSource.isPlaying)
		{
			m_BgmSource.Stop();
			return;
		}
		m_BgmFade = StartCoroutine(FadeOutBgm(fadeTime));
	}

	private IEnumerator FadeOutBgm(float fadeTime)
	{
		float start = m_BgmSource.volume;
		for (float t = 0f; t < fadeTime; t += Time.unscaledDeltaTime)
		{
			m_BgmSource.volume = start * (1f - t / fadeTime);
			yield return null;
		}
		m_BgmSource.Stop();
		m_BgmFade = null;
		ApplyVolume();
	}

	private void StartBgm(string name, bool loop)
	{
		if (m_BgmFade != null)
		{
			StopCoroutine(m_BgmFade);
			m_BgmFade = null;
		}
		m_BgmSource.clip = LoadClip(AssetModel.Sound.GetBGMAssetPath(name));
		m_BgmSource.loop = loop;
		ApplyVolume();
		m_BgmSource.Play();
		m_CurrentBgm = name;
		m_LastBgm = name;
	}

	private static bool IsBgmName(string name)
	{
		return Enum.IsDefined(typeof(BGM), name) || name.StartsWith("Music", StringComparison.Ordinal);
	}

	#endregion

	#region SE and jingle

	/// <summary>Plays an SE; keyShift raises or lowers its pitch in semitones.</summary>
	public void Play(SE se, bool loop = false, float keyShift = 0f)
	{
		AudioSource source = PlayOnFreeSource(se.ToString(), loop, 0f);
		if (source != null)
		{
			source.pitch = Mathf.Pow(2f, keyShift / 12f);
		}
	}

	public void Play(JINGLE jingle, bool loop = false)
	{
		PlayJingle(jingle.ToString(), loop);
	}

	/// <summary>Plays an SE by name, or on the jingle source when isJingle is set.</summary>
	public bool PlaySE(string name, bool loop = false, float delay = 0f, bool isVoice = false, bool isJingle = false)
	{
		if (string.IsNullOrEmpty(name)) return false;
		if (isJingle)
		{
			PlayJingle(name, loop);
			return true;
		}
		if (isVoice)
		{
			PlayVoice(LoadClip(AssetModel.Sound.GetAssetPath(name)), null);
			return true;
		}
		return PlayOnFreeSource(name, loop, delay) != null;
	}

	/// <summary>Plays an SE kept in its own file (not in the common SE set); volume below 0 keeps the SE volume.</summary>
	public bool PlaySplitSE(string name, bool loop = false, float delay = 0f, bool isVoice = false, bool isJingle = false, float volume = -1f)
	{
		if (!PlaySE(name, loop, delay, isVoice, isJingle)) return false;
		if (volume >= 0f && !isJingle && !isVoice)
		{
			AudioSource source = FindSource(name);
			if (source != null) source.volume = volume * SEVolume;
		}
		return true;
	}

	/// <summary>Stops every looping SE.</summary>
	public void StopSELoop()
	{
		foreach (AudioSource source in m_SESources)
		{
			if (source.loop)
			{
				source.Stop();
				source.loop = false;
			}
		}
	}

	public bool IsPlayingJingle(string name)
	{
		return m_JingleSource.isPlaying && m_CurrentJingle == name;
	}

	public void StopJingle()
	{
		m_JingleSource.Stop();
		m_CurrentJingle = string.Empty;
	}

	/// <summary>Name of the SE with that id.</summary>
	public static string GetSeName(int seId)
	{
		return "se_" + seId.ToString();
	}

	private void PlayJingle(string name, bool loop)
	{
		m_JingleSource.clip = LoadClip(AssetModel.Sound.GetAssetPath(name));
		m_JingleSource.loop = loop;
		m_JingleSource.volume = SEVolume;
		m_JingleSource.Play();
		m_CurrentJingle = name;
	}

	private AudioSource PlayOnFreeSource(string name, bool loop, float delay)
	{
		AudioSource source = null;
		foreach (AudioSource s in m_SESources)
		{
			if (!s.isPlaying)
			{
				source = s;
				break;
			}
		}
		if (source == null)
		{
			// All sources busy: the first non-looping one is cut off.
			source = m_SESources.Find(s => !s.loop);
			if (source == null) return null;
		}
		source.clip = LoadClip(AssetModel.Sound.GetAssetPath(name));
		source.loop = loop;
		source.pitch = 1f;
		source.volume = SEVolume;
		source.Play((ulong)(Mathf.Max(0f, delay) * 44100f));
		return source;
	}

	private AudioSource FindSource(string name)
	{
		string path = AssetModel.Sound.GetAssetPath(name);
		AudioClip clip;
		if (!m_ClipCache.TryGetValue(path, out clip)) return null;
		return m_SESources.Find(s => s.clip == clip);
	}

	#endregion

	#region Voice

	public void PlayVoice(AudioClip clip, Action onComplete)
	{
		m_VoiceSource.clip = clip;
		m_VoiceSource.loop = false;
		m_VoiceSource.volume = VoiceVolume;
		m_VoiceSource.Play();
		if (onComplete != null)
		{
			StartCoroutine(WaitVoice(clip, onComplete));
		}
	}

	public void PlayVoice(int cardId, VoiceType type)
	{
		PlayVoice(LoadClip(GetVoicePath(cardId, type)), null);
	}

	/// <summary>Loads a character's voice ahead, then calls onLoaded with the clip.</summary>
	public IEnumerator LoadAsyncVoice(int cardId, VoiceType type, Action<AudioClip> onLoaded)
	{
		string path = GetVoicePath(cardId, type);
		AudioClip clip = null;
		yield return StartCoroutine(Singleton<ResourceManager>.I.LoadAsync(path, this, (AssetModel asset) =>
		{
			clip = asset.asset as AudioClip;
		}));
		if (clip != null)
		{
			m_ClipCache[path] = clip;
		}
		if (onLoaded != null)
		{
			onLoaded(clip);
		}
	}

	private IEnumerator WaitVoice(AudioClip clip, Action onComplete)
	{
		while (m_VoiceSource.isPlaying && m_VoiceSource.clip == clip)
		{
			yield return null;
		}
		onComplete();
	}

	private static string GetVoicePath(int cardId, VoiceType type)
	{
		return string.Format(VOICE_PATH, cardId, type);
	}

	#endregion

	#region Volume

	public void ChangeBGMVolume(float volume)
	{
		Singleton<GlobalDataManager>.I.m_Config.volumeBgm = volume;
		ApplyVolume();
	}

	public void ChangeSEVolume(float volume)
	{
		Singleton<GlobalDataManager>.I.m_Config.volumeSe = volume;
		ApplyVolume();
	}

	public void ChangeVoiceVolume(float volume)
	{
		Singleton<GlobalDataManager>.I.m_Config.volumeVoice = volume;
		ApplyVolume();
	}

	/// <summary>Puts the option volumes back to their defaults.</summary>
	public void ResetSoundVolume()
	{
		ChangeBGMVolume(0.5f);
		ChangeSEVolume(0.7f);
		ChangeVoiceVolume(1f);
	}

	/// <summary>Scales the BGM for a while (1 is the option volume).</summary>
	public void SetBGMVolumeRate(float rate)
	{
		m_BgmVolumeRate = rate;
		ApplyVolume();
	}

	/// <summary>Scales every sound for a while (1 is the option volumes).</summary>
	public void SetSoundVolumeRate(float rate)
	{
		m_SoundVolumeRate = rate;
		ApplyVolume();
	}

	private float BGMVolume
	{
		get { return ConfigVolume(0) * m_BgmVolumeRate * m_SoundVolumeRate; }
	}

	private float SEVolume
	{
		get { return ConfigVolume(1) * m_SoundVolumeRate; }
	}

	private float VoiceVolume
	{
		get { return ConfigVolume(2) * m_SoundVolumeRate; }
	}

	/// <summary>The option volume: 0 BGM, 1 SE, 2 voice; the defaults until the options are loaded.</summary>
	private static float ConfigVolume(int kind)
	{
		if (Singleton<GlobalDataManager>.IsValid() && Singleton<GlobalDataManager>.I.m_Config != null)
		{
			var config = Singleton<GlobalDataManager>.I.m_Config;
			return kind == 0 ? config.volumeBgm : kind == 1 ? config.volumeSe : config.volumeVoice;
		}
		return kind == 0 ? 0.5f : kind == 1 ? 0.7f : 1f;
	}

	private void ApplyVolume()
	{
		m_BgmSource.volume = BGMVolume;
		m_JingleSource.volume = SEVolume;
		m_VoiceSource.volume = VoiceVolume;
		foreach (AudioSource source in m_SESources)
		{
			source.volume = SEVolume;
		}
	}

	#endregion

	#region Cache

	private AudioClip LoadClip(string path)
	{
		AudioClip clip;
		if (!m_ClipCache.TryGetValue(path, out clip) || clip == null)
		{
			clip = Singleton<ResourceManager>.I.Load(path) as AudioClip;
			m_ClipCache[path] = clip;
		}
		return clip;
	}

	/// <summary>Forgets the loaded clips; the ones playing go on.</summary>
	public void ClearAudioCache()
	{
		m_ClipCache.Clear();
	}

	/// <summary>Stops the SE, jingle and voice and unloads the sounds this manager loaded.</summary>
	public void UnloadImmediate()
	{
		foreach (AudioSource source in m_SESources)
		{
			source.Stop();
			source.clip = null;
		}
		StopJingle();
		m_VoiceSource.Stop();
		Singleton<ResourceManager>.I.Unload(this);
	}

	#endregion
}
