using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 音频管理：plays the clips Resources/Audio/&lt;name&gt; on pooled AudioSources under the object
/// "Audio", music looping, and mutes music or effects as the settings say.
/// </summary>
public class AudioManager
{
    public static AudioManager Inst { get { return Singleton<AudioManager>.Inst; } }

    GameObject root;
    List<AudioSource> musicList = new List<AudioSource>();
    List<AudioSource> effectList = new List<AudioSource>();
    List<AudioSource> pool = new List<AudioSource>();

    /// <summary>
    /// Plays a clip: music loops until recycled; each is muted when its setting is off.
    /// </summary>
    public AudioSource Play(string _name, bool _isMusic)
    {
        AudioSource source = GetSource();
        source.name = _name;
        source.clip = Resources.Load<AudioClip>("Audio/" + _name);
        source.loop = _isMusic;
        source.mute = (_isMusic ? ReadAndWriteFiles.Inst.AudioMusic : ReadAndWriteFiles.Inst.AudioEffect) != 1;
        source.Play();
        (_isMusic ? musicList : effectList).Add(source);
        return source;
    }

    /// <summary>
    /// Stops and pools every music (or effect) source playing the clip _name.
    /// </summary>
    public void Recycle(string _name, bool _isMusic)
    {
        foreach (AudioSource source in (_isMusic ? musicList : effectList).ToArray())
        {
            if (source != null && source.name == _name)
            {
                Recycle(source);
            }
        }
    }

    /// <summary>
    /// Stops one source and pools it; a source already pooled is left alone.
    /// </summary>
    public void Recycle(AudioSource _source)
    {
        if (!musicList.Remove(_source) && !effectList.Remove(_source))
        {
            return;
        }
        _source.Stop();
        _source.gameObject.SetActive(false);
        pool.Add(_source);
    }

    /// <summary>
    /// Music on or off, for what plays now; later music follows the saved setting.
    /// </summary>
    public void ControlAllMusic(bool _isOn)
    {
        foreach (AudioSource source in musicList)
        {
            source.mute = !_isOn;
        }
    }

    public void ControlAllEffect(bool _isOn)
    {
        foreach (AudioSource source in effectList)
        {
            source.mute = !_isOn;
        }
    }

    AudioSource GetSource()
    {
        // The sources go with the scene when it is wiped; start again then.
        if (root == null)
        {
            root = new GameObject("Audio");
            musicList.Clear();
            effectList.Clear();
            pool.Clear();
        }
        if (pool.Count > 0)
        {
            AudioSource source = pool[0];
            pool.RemoveAt(0);
            source.gameObject.SetActive(true);
            return source;
        }
        GameObject obj = new GameObject();
        obj.transform.SetParent(root.transform, false);
        return obj.AddComponent<AudioSource>();
    }
}
