/*
 * Plays background music and sound effects through two AudioSources, registered once as
 * IGlobal.SoundAction. The music source loops and is replaced clip by clip; effects go through
 * PlayOneShot on one shared source, so pitch set for one effect carries over to the next. Clips
 * come from asset bundles through callbacks or from ResMgr. A requested music name is kept in
 * m_PlayBGMFileName until it actually starts, so RePlayBGM can retry it after music is turned back
 * on. Skill effects are deduplicated through m_DicOverlap, which a coroutine empties 0.2 seconds
 * after each play.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CSoundAction : MonoBehaviour
{
    public bool m_EnableBGM = true;

    public bool m_EnableSE = true;

    public AudioSource m_BGMSource;

    public AudioSource m_SESource;

    /// <summary>
    /// Records which loader the last music request used, so RePlayBGM retries the pending name
    /// through the same path.
    /// </summary>
    private bool IsAsset;

    private string m_PlayBGMFileName;

    private bool m_bStartOverlapChecker;

    /// <summary>
    /// Maps an effect file id to the Time.time it was played. While an id is present,
    /// PlaySFXFromSkill ignores new requests for that id.
    /// </summary>
    private Dictionary<uint, float> m_DicOverlap = new Dictionary<uint, float>();

    /// <summary>
    /// The setter also enables or disables the music source, so turning music off mutes it without
    /// changing the clip.
    /// </summary>
    public bool IsBGM
    {
        get
        {
            return this.m_EnableBGM;
        }
        set
        {
            this.m_EnableBGM = value;
            if (this.m_BGMSource)
            {
                this.m_BGMSource.enabled = value;
            }
        }
    }

    public bool IsBGMPlay
    {
        get
        {
            return !(this.m_BGMSource == null) && this.m_BGMSource.isPlaying;
        }
    }

    public bool IsSE
    {
        get
        {
            return this.m_EnableSE;
        }
        set
        {
            this.m_EnableSE = value;
            if (this.m_SESource)
            {
                this.m_SESource.enabled = value;
            }
        }
    }

    public float BGMVolume
    {
        set
        {
            if (this.m_BGMSource == null)
            {
                return;
            }
            this.m_BGMSource.volume = value;
        }
    }

    public float SEVolume
    {
        set
        {
            if (this.m_SESource == null)
            {
                return;
            }
            this.m_SESource.volume = value;
        }
    }

    private void Awake()
    {
        // Only the first instance registers itself. Later instances leave the global reference
        // pointing at the first one.
        if (IGlobal.SoundAction != null)
        {
            return;
        }
        IGlobal.SoundAction = this;
    }

    private void CreateBGM()
    {
        if (this.m_BGMSource == null)
        {
            this.m_BGMSource = base.gameObject.AddComponent<AudioSource>();
        }
        // loop is set even on a source that already existed, so any music source this creates is
        // looping.
        this.m_BGMSource.loop = true;
    }

    private void CreateSE()
    {
        if (this.m_SESource == null)
        {
            this.m_SESource = base.gameObject.AddComponent<AudioSource>();
        }
    }

    /// <summary>
    /// Runs once per frame while entries exist and drops each id 0.2 seconds after its play time.
    /// Example: an id played at t=5.00 is removed on the first frame where Time.time is 5.20 or
    /// later.
    /// </summary>
    private System.Collections.IEnumerator Co_OverlapChecker()
    {
        float CHECK_DELAY_TIME = 0.2f;
        // Expired keys are collected first and removed after the enumeration ends, because the
        // dictionary can't be changed while it is being enumerated.
        List<uint> Remove = new List<uint>();
        while (true)
        {
            if (this.m_DicOverlap.Count == 0)
            {
                break;
            }
            Dictionary<uint, float>.Enumerator IE = this.m_DicOverlap.GetEnumerator();
            float curTime = Time.time;
            while (IE.MoveNext())
            {
                if (IE.Current.Value + CHECK_DELAY_TIME <= curTime)
                {
                    Remove.Add(IE.Current.Key);
                }
            }
            if (Remove.Count != 0)
            {
                for (int i = 0; i < Remove.Count; i++)
                {
                    this.m_DicOverlap.Remove(Remove[i]);
                }
                Remove.Clear();
            }
            yield return 0;
        }
        // Clearing the flag when the dictionary empties lets the next skill effect start the
        // coroutine again.
        this.m_bStartOverlapChecker = false;
        yield break;
    }

    /// <summary>
    /// Plays an effect at most once per id in any 0.2-second window. A repeat request inside that
    /// window is dropped, not queued.
    /// </summary>
    public void PlaySFXFromSkill(uint FileId, float Speed = 1f)
    {
        if (!this.IsSE)
        {
            return;
        }
        if (this.m_DicOverlap.ContainsKey(FileId))
        {
            return;
        }
        if (this.m_SESource == null)
        {
            this.CreateSE();
        }
        string curFileName = IGlobal.DataMgr.GetFileListPath(FileId);
        if (!string.IsNullOrEmpty(curFileName))
        {
            IGlobal.AssetBundleMgr.LoadCache(curFileName, delegate(UnityEngine.Object obj)
            {
                if (obj == null)
                {
                    return;
                }
                AudioClip curAudioClip = obj as AudioClip;
                if (curAudioClip == null)
                {
                    return;
                }
                // The id is checked again because the clip loads asynchronously. Another request
                // for the same id may have played and registered it since the first check.
                if (!this.m_DicOverlap.ContainsKey(FileId))
                {
                    if (Speed != this.m_SESource.pitch)
                    {
                        this.m_SESource.pitch = Speed;
                    }
                    this.m_SESource.PlayOneShot(curAudioClip);
                    this.m_DicOverlap.Add(FileId, Time.time);
                    if (!this.m_bStartOverlapChecker)
                    {
                        this.m_bStartOverlapChecker = true;
                        // The coroutine is started by name, so the string has to match the method
                        // name above.
                        base.StartCoroutine("Co_OverlapChecker");
                    }
                }
            });
        }
    }

    /// <summary>
    /// Affects only channels the player has turned on. Turning the component off also stops
    /// whatever those channels are playing.
    /// </summary>
    public void Enable(bool bEnable)
    {
        if (this.IsBGM && this.m_BGMSource != null)
        {
            this.m_BGMSource.enabled = bEnable;
        }
        if (this.IsSE && this.m_SESource != null)
        {
            this.m_SESource.enabled = bEnable;
        }
        if (!bEnable)
        {
            if (this.IsBGM)
            {
                this.StopBGM();
            }
            if (this.IsSE)
            {
                this.StopSFX();
            }
        }
    }

    public void StopBGM()
    {
        if (!this.IsBGM)
        {
            return;
        }
        if (this.m_BGMSource == null)
        {
            return;
        }
        this.m_BGMSource.Stop();
    }

    public void StopSFX()
    {
        if (this.m_SESource == null)
        {
            return;
        }
        this.m_SESource.Stop();
    }

    public void ClearSFX()
    {
        if (this.m_SESource == null)
        {
            return;
        }
        if (this.m_SESource.clip != null)
        {
            this.m_SESource.clip = null;
        }
    }

    public void ClearBGM()
    {
        if (this.m_BGMSource == null)
        {
            return;
        }
        if (this.m_BGMSource.clip != null)
        {
            this.m_BGMSource.clip = null;
        }
    }

    /// <summary>
    /// Tries, in order: a pending requested name, then the clip already assigned, then the
    /// CurFiledSoundFileID fallback. Example: music requested while IsBGM was false still has its
    /// name stored, so it is played here first.
    /// </summary>
    public void RePlayBGM(string CurFiledSoundFileID)
    {
        if (this.m_BGMSource == null)
        {
            this.CreateBGM();
        }
        if (!string.IsNullOrEmpty(this.m_PlayBGMFileName))
        {
            if (this.IsAsset)
            {
                this.PlayBGMFromAssetBundle(this.m_PlayBGMFileName);
            }
            else
            {
                this.PlayBGM(this.m_PlayBGMFileName);
            }
        }
        else if (this.m_BGMSource.clip != null)
        {
            this.m_BGMSource.Play();
        }
        else if (!string.IsNullOrEmpty(CurFiledSoundFileID))
        {
            if (this.IsAsset)
            {
                IGlobal.SoundAction.PlayBGMFromAssetBundle(CurFiledSoundFileID);
            }
            else
            {
                this.PlayBGM(CurFiledSoundFileID);
            }
        }
    }

    public void PlayBGM(string FilePath)
    {
        // The name and loader are recorded before the IsBGM check, so a request made while music
        // is off is remembered for RePlayBGM.
        this.m_PlayBGMFileName = FilePath;
        this.IsAsset = false;
        if (!this.IsBGM)
        {
            return;
        }
        if (this.m_BGMSource == null)
        {
            this.CreateBGM();
        }
        AudioClip curAudioSource = IGlobal.ResMgr.LoadAudioSource(FilePath);
        if (this.m_BGMSource.clip != curAudioSource)
        {
            this.m_BGMSource.clip = curAudioSource;
            // The pending name is cleared only when a different clip is assigned. If the same clip
            // was already set, the name stays pending.
            this.m_PlayBGMFileName = null;
        }
        this.m_BGMSource.Play();
    }

    /// <summary>
    /// Loads asynchronously. If the load fails, the name stays pending. After a successful start,
    /// the pending name is cleared and the bundle is unloaded by the same name.
    /// </summary>
    public void PlayBGMFromAssetBundle(string assetName)
    {
        this.IsAsset = true;
        this.m_PlayBGMFileName = assetName;
        if (!this.IsBGM)
        {
            return;
        }
        if (this.m_BGMSource == null)
        {
            this.CreateBGM();
        }
        IGlobal.AssetBundleMgr.LoadCacheAudio(assetName, delegate(UnityEngine.Object obj)
        {
            if (obj == null)
            {
                return;
            }
            AudioClip curAudioSource = obj as AudioClip;
            if (curAudioSource == null)
            {
                return;
            }
            if (this.m_BGMSource.clip != curAudioSource)
            {
                this.m_BGMSource.clip = curAudioSource;
            }
            this.m_BGMSource.Play();
            this.m_PlayBGMFileName = null;
            IGlobal.AssetBundleMgr.UnloadBundle(assetName);
        });
    }

    public void PlaySFX(string assetName, float Speed = 1f)
    {
        if (!this.IsSE)
        {
            return;
        }
        if (this.m_SESource == null)
        {
            this.CreateSE();
        }
        IGlobal.AssetBundleMgr.LoadCacheAudio(assetName, delegate(UnityEngine.Object obj)
        {
            if (obj == null)
            {
                return;
            }
            AudioClip curAudioSource = obj as AudioClip;
            if (curAudioSource == null)
            {
                return;
            }
            // Pitch is set on the shared effect source and stays there for later effects until
            // another call changes it.
            if (Speed != this.m_SESource.pitch)
            {
                this.m_SESource.pitch = Speed;
            }
            this.m_SESource.PlayOneShot(curAudioSource);
        });
    }

    /// <summary>
    /// The REF registration runs whether or not a file path was found for the id.
    /// </summary>
    public void PlaySFX(uint FileId, bool REF = false)
    {
        if (!this.IsSE)
        {
            return;
        }
        if (this.m_SESource == null)
        {
            this.CreateSE();
        }
        string curFileName = IGlobal.DataMgr.GetFileListPath(FileId);
        if (!string.IsNullOrEmpty(curFileName))
        {
            this.PlaySFX(curFileName, 1f);
        }
        if (REF)
        {
            IGlobal.AssetBundleMgr.AddSoundREF(FileId);
        }
    }
}
