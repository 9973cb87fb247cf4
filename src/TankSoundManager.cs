/*
 * Crossfades a tank's engine loops between idle, turning and driving from the same 2D input
 * TankPhysics uses. Refresh turns the input into a level |x| + 3|y| and picks a state with
 * separate enter and leave thresholds. On a change it swaps the current and last audio sources and
 * runs a three-second timer that fades one into the other, adding a drop or rise clip whenever
 * driving starts or stops. Init must run before Refresh or TurnOff; it starts the idle loop silent
 * and allocates the fade-out timers.
 */
using System;
using UnityEngine;
using Dordevel;

public class TankSoundManager : MonoBehaviour {
    private enum SoundState { Stay, Rotate, Move }

    [Serializable]
    public class SoundParams {
        public SoundName Name;
        public float      MinVolume;
        public float      MaxVolume;
        public float      MinPitch;
        public float      MaxPitch;
    }

    /// <summary>
    /// Awake scales every sound's volume range by this once.
    /// </summary>
    private const float SOUND_MULTIPLIER = 0.6f;

    private const float STAY_MAX    = 0.4f;

    private const float ROTATE_MIN  = 0.3f;
    private const float ROTATE_MAX  = 1.1f;

    private const float MOVE_MIN    = 1f;

    private const float CHANGE_TIME = 3f;

    public SoundParams StaySound;
    public SoundParams RotateSound;
    public SoundParams MoveSound;
    public SoundParams DropSound;
    public SoundParams UpSound;

    /// <summary>
    /// Current and last swap roles on each state change; ChangeSource plays the drop or rise clip.
    /// </summary>
    public AudioSource CurrentSource;
    public AudioSource LastSource;
    public AudioSource ChangeSource;

    private SoundParams _currentSound;
    private SoundParams _lastSound;
    private SoundParams _changeSound;

    private SoundState _currentState;

    private Timer      _changeTimer;

    /// <summary>
    /// Crossfade progress from the change timer, reset to 0 when it ends; Refresh scales the
    /// current source by one minus it.
    /// </summary>
    private float      _soundChangeKoef;

    /// <summary>
    /// Last source's volume at the moment of the switch, the base for its fade.
    /// </summary>
    private float      _lastSoundVolume;

    private float      _globalVolume;

    private Timer[]    _soundOffTimers;

    private void Awake() {
        StaySound.MinVolume *= SOUND_MULTIPLIER;
        StaySound.MaxVolume *= SOUND_MULTIPLIER;

        RotateSound.MinVolume *= SOUND_MULTIPLIER;
        RotateSound.MaxVolume *= SOUND_MULTIPLIER;

        MoveSound.MinVolume *= SOUND_MULTIPLIER;
        MoveSound.MaxVolume *= SOUND_MULTIPLIER;

        DropSound.MinVolume *= SOUND_MULTIPLIER;
        DropSound.MaxVolume *= SOUND_MULTIPLIER;

        UpSound.MinVolume *= SOUND_MULTIPLIER;
        UpSound.MaxVolume *= SOUND_MULTIPLIER;
    }

    public void Init() {
        CurrentSource.clip   = SoundList.GetClip(StaySound.Name);
        CurrentSource.Play();
        // Starts silent; Refresh raises the volume from the next call.
        CurrentSource.volume = 0;

        LastSource.Stop();
        ChangeSource.Stop();

        _currentState = SoundState.Stay;
        _soundChangeKoef = 0;

        _currentSound = StaySound;
        _lastSound = RotateSound;
        _changeSound = DropSound;

        _globalVolume = SoundManager.GetSoundLevel();

        _soundOffTimers = new Timer[3];
    }

    public void Refresh(Vector2 moveVector) {
        _globalVolume = SoundManager.GetSoundLevel();

        var soundKoef = CalcSoundStateKoef(moveVector);
        var newSoundState = CalcSoundState(soundKoef, _currentState);

        // A new state waits until the running crossfade ends, so switches come at most every three
        // seconds.
        if (newSoundState != _currentState && (_changeTimer == null || !_changeTimer.isActive)) {
            ChangeState(_currentState, newSoundState);
            _currentState = newSoundState;
        }

        var soundVolumeKoef = CalcSoundVolumeKoef(_currentState, _currentSound, soundKoef);
        
        // Volume and pitch interpolate between each sound's limits; e.g. in Move with level 2 the
        // factor is 0.5, halfway, then scaled by crossfade and global volume.
        CurrentSource.volume = (_currentSound.MinVolume + (_currentSound.MaxVolume - _currentSound.MinVolume) * soundVolumeKoef) * (1 - _soundChangeKoef) * _globalVolume;
        CurrentSource.pitch = _currentSound.MinPitch + (_currentSound.MaxPitch - _currentSound.MinPitch) * soundVolumeKoef;
    }

    public void TurnOff() {
        _soundOffTimers[0] = SoundOff(CurrentSource);
        _soundOffTimers[1] = SoundOff(LastSource);
        _soundOffTimers[2] = SoundOff(ChangeSource);
    }

    void OnDestroy() {
        if (_changeTimer != null)
            _changeTimer.Stop();
        if (_soundOffTimers != null) {
            for (int i = 0;i < _soundOffTimers.Length;i++) {
                if (_soundOffTimers[i] != null)
                    _soundOffTimers[i].Stop();
            }
        }
    }

    /// <summary>
    /// Captures the source's volume now; the timer callback sets volume to progress × that value
    /// and stops the source when it ends.
    /// </summary>
    private Timer SoundOff(AudioSource source) {
        var currentVolume = source.volume;
        return Timer.StartTimer(1, () => { source.Stop(); }, false, time => source.volume = time * currentVolume);
    }

    /// <summary>
    /// Maps the level into 0..1 within a state's band; e.g. turning in place (level 1) in Rotate
    /// gives (1 - 0.3) / 0.8 = 0.875.
    /// </summary>
    private float CalcSoundVolumeKoef(SoundState state, SoundParams soundParams, float soundKoef) {
        switch(state) {
            case SoundState.Stay:
                if (soundKoef > STAY_MAX)
                    return 1;
                return soundKoef / STAY_MAX;
            case SoundState.Rotate:
                if (soundKoef < ROTATE_MIN)
                    return 0;
                if (soundKoef > ROTATE_MAX)
                    return 1;
                return (soundKoef - ROTATE_MIN) / (ROTATE_MAX - ROTATE_MIN);
            case SoundState.Move:
                if (soundKoef < MOVE_MIN)
                    return 0;
                if (soundKoef > 3)
                    return 1;
                return (soundKoef - MOVE_MIN) / (3 - MOVE_MIN);
        }
        return 0;
    }

    private float CalcSoundStateKoef(Vector2 moveVector) {
        // Driving weighs three times turning: full forward gives 3, full turn gives 1.
        return Mathf.Abs(moveVector.x) + Mathf.Abs(moveVector.y) * 3;
    }

    /// <summary>
    /// Thresholds differ by direction to stop flicker: Rotate is entered at 0.4 but left for Stay
    /// only below 0.3, and Move is entered at 1.1 but left below 1.0.
    /// </summary>
    private SoundState CalcSoundState(float koef, SoundState currentState) {
        switch(currentState) {
            case SoundState.Stay:
                if (koef < STAY_MAX)
                    return SoundState.Stay;
                if (koef < ROTATE_MAX)
                    return SoundState.Rotate;

                return SoundState.Move;
            case SoundState.Rotate:
                if (koef < ROTATE_MIN)
                    return SoundState.Stay;
                if (koef < ROTATE_MAX)
                    return SoundState.Rotate;

                return SoundState.Move;
            case SoundState.Move:
                if (koef < ROTATE_MIN)
                    return SoundState.Stay;
                if (koef < MOVE_MIN)
                    return SoundState.Rotate;

                return SoundState.Move;
        }

        return SoundState.Stay;
    }

    /// <summary>
    /// The old current source becomes the fading last source and the old last source is reused for
    /// the new clip, so only two looping sources ever alternate.
    /// </summary>
    private void ChangeState(SoundState from, SoundState to) {
        var lastSound = LastSource;
        LastSource = CurrentSource;
        _lastSound = _currentSound;
        _currentSound = to == SoundState.Stay ? StaySound : to == SoundState.Rotate ? RotateSound : MoveSound;
        _lastSoundVolume = LastSource.volume;
        CurrentSource = lastSound;

        CurrentSource.clip           = GetAudioClip(to);
        CurrentSource.volume         = 0;
        CurrentSource.Play();

        _changeTimer = Timer.StartTimer(CHANGE_TIME, () => {
            LastSource.Stop();
            ChangeSource.Stop();
            _soundChangeKoef = 0;
        }, false, time => ChangeSoundChangeKoef(time / CHANGE_TIME));

        // Leaving Move plays the drop clip, entering Move the rise clip.
        if (from == SoundState.Move || to == SoundState.Move) {
            _changeSound                = from == SoundState.Move ? DropSound : UpSound;
            ChangeSource.clip           = SoundList.GetClip(_changeSound.Name);
            ChangeSource.volume         = 0;
            ChangeSource.pitch          = _changeSound.MinPitch;
            ChangeSource.Play();
        }
    }

    /// <summary>
    /// The change clip rises over the first 0.4 of progress, holds MinVolume, then falls over the
    /// last 0.4; e.g. at 0.2 it is half MinVolume.
    /// </summary>
    private void ChangeSoundChangeKoef(float koef) {
        _soundChangeKoef = koef;

        if(ChangeSource.isPlaying) {
            LastSource.volume = _lastSoundVolume * ((koef - 0.6f) / 0.4f) * _globalVolume;
            if (koef > 0.6)
                ChangeSource.volume = (1 - koef) / 0.4f * _changeSound.MinVolume * _globalVolume;
            else if (koef < 0.4f)
                ChangeSource.volume = koef / 0.4f * _changeSound.MinVolume * _globalVolume;
            else
                ChangeSource.volume = _changeSound.MinVolume * _globalVolume;
        } else {
            LastSource.volume = _lastSoundVolume * koef * _globalVolume;
        }
    }

    private AudioClip GetAudioClip(SoundState state) {
        switch(state) {
            case SoundState.Stay:
                return SoundList.GetClip(StaySound.Name);
            case SoundState.Rotate:
                return SoundList.GetClip(RotateSound.Name);
            case SoundState.Move:
                return SoundList.GetClip(MoveSound.Name);
            default:
                return SoundList.GetClip(StaySound.Name);
        }
    }
}
