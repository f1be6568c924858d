/*
 * Drives a listen-and-repeat cycle on the default microphone through a reflection-based state
 * machine. Assigning currentState runs the old state's ExitState, looks up methods named after the
 * new enum value (for example Listen_EnterState) and runs its EnterState, while Update calls the
 * current StateUpdate each frame; until currentState is first set, Update runs DoNothing. Idle
 * records into a looping clip and watches the peak level, Listen keeps recording until the voice
 * stays quiet or the clip is nearly full, and Speak moves the captured span to the clip start and
 * plays it back. PlayAction waits while PlayerAniController refuses speech.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Reflection;
using UnityEngine.UI;
using DG.Tweening;

public class RepeatStateMachine : MonoBehaviour
{
    /// <summary>
    /// Listen treats a peak above this as still talking and refills the silence countdown.
    /// </summary>
    public float _RecEndThre = 0.02f;      //	声音足以被接受的最低阀值
    /// <summary>
    /// Idle switches to Listen once the peak reaches this value.
    /// </summary>
    public float _RecStaThre = 0.05f;      //声音足以被接受的最低阀值
    /// <summary>
    /// Also serves as samples per second of the clip: Listen backs up by half of it, i.e. 0.5 s of
    /// samples.
    /// </summary>
    public int _Mic_Rec_Freq = 10000;      //	声音采样率[8000-44000]
    /// <summary>
    /// Length of the recording clip; Listen stops 0.6 s before reaching it.
    /// </summary>
    public int _Mic_Max_Rec_Sec = 15;      //	录音的最大时长(s)
    /// <summary>
    /// Speak maps the dragged peak from the range between this and _TalkMaxBound into 0..1; Listen
    /// resets the upper bound to this value and raises it to the loudest peak heard.
    /// </summary>
    public float _TalkMinBound;       //	说话高低水平区间
    public float _TalkMaxBound = 0.1f;
    public float _TalkValNormal;
    /// <summary>
    /// Remaining silence countdown during Listen, refilled to _AvgVol_DurationStart whenever the
    /// peak exceeds _RecEndThre.
    /// </summary>
    public float _AvgVol_Duration = 1.0f;		//	区分说话的最小时间间隔 
    public float _AvgVol_DurationStart = 0.8f;		//	区分说话的最小时间间隔
    private float _Had_Lis_Secs;		//	已经倾听的时长
    private float _Had_Rec_Secs;		//	已经录制的时长
    private float _Had_Ply_Secs;		//	已经播放的时长
    /// <summary>
    /// Holds the last peak absolute sample value, not an average.
    /// </summary>
    private float _AvgVol;
    /// <summary>
    /// Follows the peak: rises to it at once, falls by 1 per second of frame time, floored at 0.
    /// </summary>
    public float _AvgVol_Dragged;
    /// <summary>
    /// Sample indices into the clip bounding the captured speech; the span may wrap past the end of
    /// the looping clip.
    /// </summary>
    private int m_rec_start_pos;
    private int m_rec_end_pos;

    public AudioSource AudioSouceSet;

    public enum AnimalsStates
    {
        Idle, Listen, Speak, PlayAction, Stop
    }

    public UILabel statelbl;

    private PlayerAniController PlayerAni;

    /// <summary>
    /// Current enum value plus the three delegates resolved for it, all defaulting to DoNothing.
    /// </summary>
    public class State
    {
        public Enum currentState;
        public Action DoStateUpdate = RepeatStateMachine.DoNothing;
        public Action enterState = RepeatStateMachine.DoNothing;
        public Action exitState = RepeatStateMachine.DoNothing;
    }

    public State state = new State();

    /// <summary>
    /// Per state, maps a method suffix to its resolved delegate so reflection runs once per state
    /// and suffix; a failed lookup caches the default as well.
    /// </summary>
    private Dictionary<Enum, Dictionary<string, System.Delegate>> _cache = new Dictionary<Enum, Dictionary<string, System.Delegate>>();

    protected float timeEnteredState = 0;

    public Enum currentState
    {
        get { return state.currentState; }
        // Assigning the value already held is ignored, so EnterState does not rerun; otherwise
        // lastState and the time are recorded before the value changes.
        set
        {
            if (Equals(this.state.currentState, value))
            {
                return;
            }
            ChangingState();
            state.currentState = value;
            ConfigureCurrentState();
        }
    }

    [HideInInspector]
    public Enum lastState;

    private void Start()
    {
        Application.targetFrameRate = 30;
        if (AudioSouceSet == null)
        {
            AudioSouceSet = GetComponent<AudioSource>();
        }
        PlayerAni = FindObjectOfType<PlayerAniController>();
    }

    private void Update()
    {
        this.StateUpdate();
    }

    private void ChangingState()
    {
        lastState = state.currentState;
        timeEnteredState = Time.time;
    }

    /// <summary>
    /// state.exitState still holds the previous state's delegate here, so it runs before the new
    /// delegates replace it.
    /// </summary>
    private void ConfigureCurrentState()
    {
        if (state.exitState != null)
        {
            state.exitState();
        }
        state.DoStateUpdate = ConfigureDelegate<Action>("StateUpdate", RepeatStateMachine.DoNothing);
        state.enterState = ConfigureDelegate<Action>("EnterState", RepeatStateMachine.DoNothing);
        state.exitState = ConfigureDelegate<Action>("ExitState", RepeatStateMachine.DoNothing);
        if (statelbl != null)
        {
            statelbl.text = state.currentState.ToString();
        }
        if (state.enterState != null)
        {
            state.enterState();
        }
    }

    /// <summary>
    /// Builds the method name from the enum text and the root, e.g. Speak with "EnterState" gives
    /// Speak_EnterState, searching public and non-public instance methods. A found method must
    /// match T's signature (here void with no parameters) for CreateDelegate to bind it.
    /// </summary>
    private T ConfigureDelegate<T>(String methodRoot, T Default) where T : class
    {
        Dictionary<String, Delegate> delegateCache;
        if (!_cache.TryGetValue(state.currentState, out delegateCache))
        {
            _cache[state.currentState] = delegateCache = new Dictionary<string, Delegate>();
        }

        Delegate action;
        if (!delegateCache.TryGetValue(methodRoot, out action))
        {
            MethodInfo method = GetType().GetMethod(state.currentState.ToString() + "_" + methodRoot, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy);
            if (method != null)
            {
                action = Delegate.CreateDelegate(typeof(T), this, method);
            }
            else
            {
                action = Default as Delegate;
            }

            delegateCache[methodRoot] = action;
        }
        return action as T;
    }

    private void StateUpdate()
    {
        state.DoStateUpdate();
    }

    private static void DoNothing()
    {
    }

    private float[] m_dataForCalAvgVol = new float[256];

    /// <summary>
    /// Reads the 256 samples ending at the microphone write position. Near the clip start the
    /// window shrinks: at position 150 the offset is -106, so length becomes 150 and reading starts
    /// at 0. Windows of 100 samples or fewer give a peak of 0, and only the first length samples
    /// are scanned.
    /// </summary>
    private float CalAvgVol()
    {
        int length = m_dataForCalAvgVol.Length;
        int offset = Microphone.GetPosition(null) - m_dataForCalAvgVol.Length;
        if (offset < 0)
        {
            length += offset;
            offset = 0;
        }
        if (Microphone.devices.Length != 0)
        {
            // Reads only when a microphone exists; otherwise the buffer keeps its earlier
            // contents.
            AudioSouceSet.clip.GetData(m_dataForCalAvgVol, offset);
        }
        float peak = 0;
        if (length > 100)
        {
            for (int i = 0; i < length; i++)
            {
                if (peak < Mathf.Abs(m_dataForCalAvgVol[i]))
                {
                    peak = Mathf.Abs(m_dataForCalAvgVol[i]);
                }
            }
        }
        // Example: dragged 0.5, peak 0.2 and deltaTime 0.033 give 0.467, while a peak of 0.6 would
        // replace it outright.
        if (_AvgVol_Dragged > peak)
        {
            _AvgVol_Dragged -= Time.deltaTime;
        }
        else
        {
            _AvgVol_Dragged = peak;
        }
        if (_AvgVol_Dragged < 0)
        {
            _AvgVol_Dragged = 0;
        }
        _AvgVol = peak;
        return _AvgVol;
    }

    //空闲
    private void Idle_EnterState()
    {
        if (PlayerAni)
        {
            PlayerAni.SetListenState(false);
            PlayerAni.SetSpeakState(false);
        }
        // Resets the counters, stops playback and any recording, frees the old clip and restarts
        // looping capture so the level can be watched continuously.
        _Had_Lis_Secs = 0;
        _AvgVol = 0;
        _AvgVol_Dragged = 0;
        AudioSouceSet.Stop();
        if (Microphone.IsRecording(null))
        {
            Microphone.End(null);
        }
        try
        {
            DestroyImmediate(AudioSouceSet.clip);
        }
        catch { }
        if (Microphone.devices.Length != 0)
        {
            AudioSouceSet.clip = Microphone.Start(null, true, _Mic_Max_Rec_Sec, _Mic_Rec_Freq);//循环录制
        }
    }

    private void Idle_StateUpdate()
    {
        CalAvgVol();
        _Had_Lis_Secs += Time.deltaTime;
        // Saved every frame so Listen_EnterState can copy it into m_rec_end_pos, which
        // Listen_StateUpdate then overwrites each frame.
        m_rec_start_pos = Microphone.GetPosition(null);
        if (_AvgVol >= _RecStaThre)
        {
            currentState = AnimalsStates.Listen;
        }
    }

    private void Idle_ExitState()
    {
    }

    //倾听
    private void Listen_EnterState()
    {
        if (PlayerAni)
        {
            PlayerAni.SetListenState(true);
        }
        _TalkMaxBound = _TalkMinBound;
        _Had_Rec_Secs = 0.0f;
        _AvgVol = 0;
        _AvgVol_Duration = _AvgVol_DurationStart;
        AudioSouceSet.Stop();
        // Coming from Idle the microphone is normally still running and the else branch runs;
        // otherwise a fresh non-looping recording starts at position 0.
        if (!Microphone.IsRecording(null))
        {
            AudioSouceSet.clip = Microphone.Start(null, false, _Mic_Max_Rec_Sec, _Mic_Rec_Freq);
            m_rec_start_pos = 0;
            m_rec_end_pos = 0;
        }
        else
        {
            m_rec_end_pos = m_rec_start_pos;
            // Starts the capture half a second before the current position so the first syllable
            // is kept, and counts that half second as recorded.
            m_rec_start_pos = Microphone.GetPosition(null) - _Mic_Rec_Freq / 2;
            _Had_Rec_Secs += 0.5f;
        }
        // Wraps a negative start to the end of the looping clip: at 10000 Hz and 15 s the clip has
        // 150000 samples, so position 2000 gives -3000, then 147000.
        if (m_rec_start_pos < 0)
        {
            m_rec_start_pos = AudioSouceSet.clip.samples + m_rec_start_pos;
        }
    }

    private void Listen_StateUpdate()
    {
        // While the animation controller refuses speech, listening is abandoned for PlayAction.
        if (!PlayerAni.IsCanSpeak())
        {
            currentState = AnimalsStates.PlayAction;
            return;
        }
        CalAvgVol();
        m_rec_end_pos = Microphone.GetPosition(null);
        _Had_Rec_Secs += Time.deltaTime;
        if (_AvgVol > _TalkMaxBound)
        {
            _TalkMaxBound = _AvgVol;
        }
        // With the default 0.8 s, listening ends after 0.8 s without any peak above _RecEndThre.
        if (_AvgVol > _RecEndThre)
        {
            _AvgVol_Duration = _AvgVol_DurationStart;
        }
        else
        {
            _AvgVol_Duration -= Time.deltaTime;
        }
        // With a 15 s clip this ends capture at 14.4 s recorded, before the looping buffer comes
        // back round to the start of the speech.
        if (_AvgVol_Duration <= 0 || _Had_Rec_Secs + 0.6f >= _Mic_Max_Rec_Sec)
        {
            currentState = AnimalsStates.Speak;
        }
    }

    private void Listen_ExitState()
    {
        if (PlayerAni)
        {
            PlayerAni.SetListenState(false);
        }
    }

    //学习说话
    private void Speak_EnterState()
    {
        if (PlayerAni)
        {
            PlayerAni.SetSpeakState(true);
        }
        _AvgVol = 0;
        _Had_Ply_Secs = 0.0f;
        AudioSouceSet.Stop();
        AudioSouceSet.loop = false;
        AudioSouceSet.mute = false;
        // Ending the microphone freezes the ring buffer, then the span from start to end is copied
        // to the clip start so playback begins at the speech. Example with 150000 samples, start
        // 147000 and end 20000: length is -127000 + 150000 = 23000, the first read takes the 3000
        // tail samples and the second the 20000 from index 0.
        if (Microphone.IsRecording(null))
        {
            Microphone.End(null);
            int length = m_rec_end_pos - m_rec_start_pos;
            if (length < 0)
            {
                length += AudioSouceSet.clip.samples;
            }
            int preSliceLen = AudioSouceSet.clip.samples - m_rec_start_pos;
            int readFromFirstLen = preSliceLen > length ? length : preSliceLen;
            int readFromSecondLen = length - readFromFirstLen;
            float[] sampleData = new float[length];
            float[] sampleDataFirst = new float[readFromFirstLen];
            AudioSouceSet.clip.GetData(sampleDataFirst, m_rec_start_pos);
            sampleDataFirst.CopyTo(sampleData, 0);
            if (readFromSecondLen != 0)
            {
                float[] sampleDataSecond = new float[readFromSecondLen];
                AudioSouceSet.clip.GetData(sampleDataSecond, 0);
                sampleDataSecond.CopyTo(sampleData, sampleDataFirst.Length);
            }
            // Samples past length are left as they were; Speak_StateUpdate limits playback by time
            // instead.
            AudioSouceSet.clip.SetData(sampleData, 0);
        }
        AudioSouceSet.Play();
    }

    private void Speak_StateUpdate()
    {
        // Takes the 256 most recent output samples of channel 0 into the shared buffer.
        AudioSouceSet.GetOutputData(m_dataForCalAvgVol, 0);
        // The peak of what is playing drags down at 1 per second, as CalAvgVol does for the mic.
        float peak = 0;
        foreach (float sample in m_dataForCalAvgVol)
        {
            peak = Mathf.Max(peak, Mathf.Abs(sample));
        }
        _AvgVol_Dragged = _AvgVol_Dragged > peak ? Mathf.Max(_AvgVol_Dragged - Time.deltaTime, 0) : peak;
        _Had_Ply_Secs = AudioSouceSet.time;
        //动态获取当前说话的振幅值 实时系数
        _TalkValNormal = Mathf.Clamp01((_AvgVol_Dragged - _TalkMinBound) / (_TalkMaxBound - _TalkMinBound));
        // Stops about 0.27 s (0.8 / 3 with defaults) short of the recorded length, trimming part
        // of the silence that ended Listen.
        if (_Had_Ply_Secs >= (_Had_Rec_Secs - _AvgVol_DurationStart / 3))
        {
            currentState = AnimalsStates.Idle;
        }
    }

    private void Speak_ExitState()
    {
        if (PlayerAni)
        {
            PlayerAni.SetSpeakState(false);
        }
        _AvgVol = 0;
        _AvgVol_Dragged = 0;
    }

    //播放动作
    private void PlayAction_EnterState()
    {
        if (PlayerAni)
        {
            PlayerAni.SetSpeakState(false);
            PlayerAni.SetListenState(false);
        }
        // Stops playback and clears both animation flags while the controller refuses speech.
        AudioSouceSet.Stop();
    }

    private void PlayAction_StateUpdate()
    {
        // Returning to Idle restarts the looping recording through Idle_EnterState.
        if (PlayerAni && PlayerAni.IsCanSpeak())
        {
            currentState = AnimalsStates.Idle;
        }
    }

    private void PlayAction_ExitState()
    {
    }

    //停止说话
    private void Stop_EnterState()
    {
        // Same reset as Idle_EnterState but leaves the animation flags alone; with no
        // Stop_StateUpdate the machine stays here until currentState is set elsewhere.
        _Had_Lis_Secs = 0;
        _AvgVol = 0;
        _AvgVol_Dragged = 0;
        AudioSouceSet.Stop();
        if (Microphone.IsRecording(null))
        {
            Microphone.End(null);
        }
        try
        {
            DestroyImmediate(AudioSouceSet.clip);
        }
        catch { }
        if (Microphone.devices.Length != 0)
        {
            AudioSouceSet.clip = Microphone.Start(null, true, _Mic_Max_Rec_Sec, _Mic_Rec_Freq);//循环录制
        }
    }
}
