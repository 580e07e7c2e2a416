/*
 * Plays per-zone ambience for the current scene through one instance that other code reaches via
 * Instance. Start builds a child object for each AmbianceZone whose enum name contains the scene
 * name, with one AudioSource per configured sound. It then copies clip, volume, 2D/3D blend, range
 * and looping onto those sources. Other code starts, stops, fades or moves a zone's sound by zone
 * value, and every lookup goes through GetAmbianceSettings, which takes the first matching entry
 * of the inspector list. A zone can also run a chain of coroutines that plays one weighted-random
 * one-shot after a random delay, then restarts itself until stopped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using TMPro;


public class AmbianceController : MonoBehaviour
{
    static AmbianceController _instance;
    public static AmbianceController Instance { get { return _instance; } }

    [SerializeField] private List<AmbianceSettings> ambianceSettings;

    /// <summary>
    /// Keyed by zone, and only zones created in Start for the current scene have an entry.
    /// </summary>
    Dictionary<AmbianceZone, GameObject> ambiancePlayers = new Dictionary<AmbianceZone, GameObject>();
    GameObject holder;

    [ReadOnly, SerializeField] private int randomSoundFailedInARow;
    /// <summary>
    /// Delay range for random one-shots. This one field serves all zones and each
    /// StartRandomAmbiance call overwrites it, so every running chain uses the latest range.
    /// </summary>
    Vector2 randomAmbianceTimeRange;

    void Awake() {
        // A second instance logs every object holding this component and returns without taking
        // over, so Instance keeps pointing at the first one.
        if (_instance != null) {
            Debug.LogError("MORE THAN ONE AmbianceController IN THE SCENE");
            foreach (var item in FindObjectsOfType(typeof(AmbianceController))) {

                Debug.LogError(item.name +" Has AmbianceController", item);
            }
            return;
        }
        _instance = this;
    }

    void Start() {
        holder = new GameObject("Ambiance Holder");

        string[] zoneNames = System.Enum.GetNames(typeof(AmbianceZone));
        for (int i = 0; i < zoneNames.Length; i++)
        {
            // Matching is by substring, so in a scene named Deck a zone named Deck_Hall qualifies,
            // as does any zone name containing Deck anywhere.
            if (zoneNames[i].Contains(SceneController.GetCurrentScene().name))
            {
                // The loop index is cast to the zone, which lines up with the names array when the
                // enum members keep the default values 0, 1, 2 and so on.
                ambiancePlayers.Add((AmbianceZone)i, CreateAmbiancePlayer((AmbianceZone)i));
            }
        }

        // This runs after every player exists, because it writes into the AudioSources that
        // CreateAmbiancePlayer assigned to each sound.
        for (int i = 0; i < ambianceSettings.Count; i++)
        {
            UpdateAmbiancePlayerSettings(ambianceSettings[i].zone);
        }

    }

    GameObject CreateAmbiancePlayer(AmbianceZone zone) {
        // Strips the scene prefix, so zone Deck_Hall in scene Deck gives the name "Hall Ambiance
        // player".
        GameObject res = new GameObject(zone.ToString().Replace(SceneController.GetCurrentScene().name + "_", "") + " Ambiance player");
        res.transform.parent = holder.transform;

        AmbianceSettings settings = GetAmbianceSettings(zone);
        if (settings.ambianceSound == null) {
            settings.ambianceSound = new AmbianceSound[1];
        }
        // Adds one AudioSource per sound, routed through the SoundManager mixer with linear
        // rolloff and no autoplay, so nothing is heard until StartAmbiance or a fade-in.
        for (int i = 0; i < settings.ambianceSound.Length; i++)
        {
            AudioSource audioSource = res.AddComponent<AudioSource>();
            audioSource.outputAudioMixerGroup = SoundManager.Instance.Mixer;
            audioSource.rolloffMode = AudioRolloffMode.Linear;
            audioSource.playOnAwake = false;
            settings.ambianceSound[i].source = audioSource;
        }

        return res;
    }

    /// <summary>
    /// Plays every source of the zone and flags it active. With disableOthers, every other active
    /// zone has its sources stopped and its flag cleared, but its random one-shot chain keeps
    /// running.
    /// </summary>
    public void StartAmbiance(AmbianceZone zone, bool disableOthers = false) {
        AmbianceSettings settings = GetAmbianceSettings(zone);

        if (settings.ambianceSound == null) {
            return;
        }
        for (int i = 0; i < settings.ambianceSound.Length; i++)
        {
            settings.ambianceSound[i].source.Play();
            SetAmbianceActive(zone, true);
        }
        if (disableOthers) {
            for (int i = 0; i < ambianceSettings.Count; i++)
            {
                if (ambianceSettings[i].zone != zone && ambianceSettings[i].isActive)
                {
                    for (int j = 0; j < ambianceSettings[i].ambianceSound.Length; j++)
                    {
                        ambianceSettings[i].ambianceSound[j].source.Stop();
                    }
                    ambianceSettings[i].isActive = false;
                }
            }
        }

    }

    /// <summary>
    /// Acts on every list entry with this zone, so duplicate entries are all stopped. It also ends
    /// the zone's random one-shot chain.
    /// </summary>
    public void DisableAmbiance(AmbianceZone zone) {
        for (int i = 0; i < ambianceSettings.Count; i++)
        {
            if (ambianceSettings[i].zone == zone) {
                StopRandomAmbiance(zone);
                for (int j = 0; j < ambianceSettings[i].ambianceSound.Length; j++)
                {
                    ambianceSettings[i].ambianceSound[j].source.Stop();
                }
                ambianceSettings[i].isActive = false;
            }
        }
    }

    public void MoveAmbiancePlayer(AmbianceZone zone, Vector3 pos) {
        // The zone must be one that Start created for the current scene, otherwise the dictionary
        // indexer throws KeyNotFoundException.
        ambiancePlayers[zone].transform.position = pos;
    }
    public void MoveAmbiancePlayer(AmbianceZone zone, Transform transform) {
        MoveAmbiancePlayer(zone, transform.position);
    }

    /// <summary>
    /// Call this if ambiance updates
    /// </summary>
    /// <param name="zone"></param>

    public void UpdateAmbiancePlayerSettings(AmbianceZone zone, SoundSettings settings) {
        AmbianceSettings ambianceSetting = GetAmbianceSettings(zone);

        if (ambianceSetting.ambianceSound == null)
        {
            return;
        }

        // Applies the single passed SoundSettings to every sound of the zone, while the overload
        // below uses each sound's own settings.
        for (int i = 0; i < ambianceSetting.ambianceSound.Length; i++)
        {
            AudioSource audioSource = ambianceSetting.ambianceSound[i].source;
            audioSource.clip = ambianceSetting.ambianceSound[i].clip;
            audioSource.volume = settings.volume;
            // Global sounds play fully 2D with blend 0. Others play fully 3D with blend 1 and fade
            // to silence at maxDistance under the linear rolloff set at creation.
            audioSource.spatialBlend = settings.isGlobal ? 0 : 1;
            audioSource.maxDistance = settings.maxDistance;
            audioSource.loop = true;
        }
    }

    public void SetAmbianceActive(AmbianceZone zone, bool isActive)
    {
        for (int i = 0; i < ambianceSettings.Count; i++)
        {
            if (ambianceSettings[i].zone == zone)
            {
                ambianceSettings[i].isActive = isActive;
            }
        }
    }

    /// <summary>
    /// Call this if ambiance updates
    /// </summary>
    /// <param name="zone"></param>
    public void UpdateAmbiancePlayerSettings(AmbianceZone zone) {
        AmbianceSettings ambianceSetting = GetAmbianceSettings(zone);

        if (ambianceSetting.ambianceSound == null)
        {
            return;
        }

        for (int i = 0; i < ambianceSetting.ambianceSound.Length; i++)
        {
            SoundSettings settings = ambianceSetting.ambianceSound[i].settings;
            AudioSource audioSource = ambianceSetting.ambianceSound[i].source;
            audioSource.clip = ambianceSetting.ambianceSound[i].clip;
            audioSource.volume = settings.volume;
            audioSource.spatialBlend = settings.isGlobal ? 0 : 1;
            audioSource.maxDistance = settings.maxDistance;
            audioSource.loop = true;
        }
    }

    /// <summary>
    /// Returns the first entry whose zone matches, or a newly constructed AmbianceSettings when
    /// none does, so callers never get null.
    /// </summary>
    AmbianceSettings GetAmbianceSettings(AmbianceZone zone) {
        AmbianceSettings res = new AmbianceSettings();
        for (int i = 0; i < ambianceSettings.Count; i++)
        {
            if (ambianceSettings[i].zone == zone) {
                res = ambianceSettings[i];
                break;
            }
        }
        return res;
    }


    public void StartRandomAmbiance(AmbianceZone zone) {
        AmbianceSettings settings = GetAmbianceSettings(zone);

        if (settings.randomAmbiance) return; //if we already do random ambiance stop here

        settings.randomAmbiance = true;
        randomAmbianceTimeRange = settings.timeRange; //set the time range between each random ambiance

        // The coroutine is stored so StopRandomAmbiance can stop it, and so the chain can check
        // whether it was stopped before scheduling its next round.
        settings.randomSoundCorutine = RandomAmbianceSounds(zone);
        StartCoroutine(settings.randomSoundCorutine);
    }

    public void StopRandomAmbiance(AmbianceZone zone) {
        AmbianceSettings settings = GetAmbianceSettings(zone);
        settings.randomAmbiance = false;
        if (settings.randomSoundCorutine != null)
        {
            StopCoroutine(settings.randomSoundCorutine);
            settings.randomSoundCorutine = null;
        }
    }

    public RandomAmbianceSound GetRandomAmbianceSound(AmbianceSettings settings) {
        RandomAmbianceSound res = new RandomAmbianceSound();
        // The roll runs from 0 to 100 inclusive, since the int overload of Random.Range excludes
        // its upper bound.
        int roll = Random.Range(0, 101);

        // Sorted by ascending chance, the sounds get consecutive slots. With chances 20, 30 and 50
        // the slots are 1–20, 21–50 and 51–100, so a roll of 37 picks the 30 sound.
        var orderedRandomSound = settings.randomSounds.OrderBy(item => item.chance).ToList();
        int currentChanceSlot = 0;

        foreach (var item in orderedRandomSound)
        {
            // A roll of 0 fits no slot and goes to the first, smallest-chance sound. If the
            // chances add up to less than the roll, the newly constructed default is returned.
            if (roll > currentChanceSlot &&
                roll <= currentChanceSlot + item.chance)
            {
                res = item;
                break;
            }
            else if (roll == 0 && currentChanceSlot == 0) //ensure smallest chance is sure to play if randomly has rolled 0
            {
                res = item;
                break;
            }
            currentChanceSlot += item.chance;
        }
        return res;
    }

    bool IsCorrectFade(AmbianceZone zone, bool fadeIn) {
        AmbianceSettings settings = GetAmbianceSettings(zone);

        // Returns false, meaning no fade, as soon as any source is already playing at the target
        // volume: its configured volume for a fade-in, or 0 for a fade-out.
        for (int i = 0; i < settings.ambianceSound.Length; i++)
        {
            if (settings.ambianceSound[i].source.volume == (fadeIn ? settings.ambianceSound[i].settings.volume : 0) && settings.ambianceSound[i].source.isPlaying)
            {
                return false;
            }
        }
        return true;


    }

    public void FadeAmbiance(AmbianceZone zone, float time, bool fadeIn) {
        if (IsCorrectFade(zone, fadeIn))
        {
            AmbianceSettings settings = GetAmbianceSettings(zone);
            // A fade still running for this zone is stopped, so the newest request sets the volume.
            if (settings.isFading)
                StopCoroutine(settings.fadeCoroutine);
            // The enumerator is stored before it starts so that a later FadeAmbiance call for this
            // zone can stop this exact fade.
            settings.fadeCoroutine = FadeUpdate(zone, time, fadeIn);
            StartCoroutine(settings.fadeCoroutine);
        }
    }

    IEnumerator FadeUpdate(AmbianceZone zone, float time, bool fadeIn) {
        AmbianceSettings settings = GetAmbianceSettings(zone);

        settings.isFading = true;
        var initialSounds = settings.ambianceSound;

        float timer = 0;
        // With a time of 0 or less the loop never runs, and the volumes jump straight to their end
        // values below.
        while (timer < time)
        {
            for (int i = 0; i < settings.ambianceSound.Length; i++)
            {
                // Interpoler le volume en fonction du temps
                float factor = timer / time;
                // The 0.0001 floor keeps the value positive for the decibel conversion. A fade-in
                // to 0.8 over 2 s is at about 0.4 after 1 s.
                float fromVol = fadeIn ? 0.0001f : initialSounds[i].settings.volume;
                float toVol = fadeIn ? initialSounds[i].settings.volume : 0.0001f;

                float interpolatedVol = Mathf.Lerp(fromVol, toVol, factor);

                // Clamping pour éviter des valeurs invalides
                interpolatedVol = Mathf.Clamp01(interpolatedVol);

                // Appliquer l'interpolation du volume et la transition audio logarithmique
                float interpolatedVolDB = VolumeToDB(interpolatedVol);
                settings.ambianceSound[i].source.volume = DBToVolume(interpolatedVolDB);

                if (fadeIn && !settings.ambianceSound[i].source.isPlaying)
                {
                    settings.ambianceSound[i].source.Play();
                }
            }
            // The timer advances after the volumes are set, so the first frame uses factor 0 and
            // no loop frame reaches 1.
            timer += Time.deltaTime;
            yield return null;
        }

        // Writes the exact end volume, 0 rather than 0.0001 for fade-outs. Sources keep playing at
        // 0 because nothing here stops them.
        for (int i = 0; i < settings.ambianceSound.Length; i++)
        {
            settings.ambianceSound[i].source.volume = fadeIn ? settings.ambianceSound[i].settings.volume : 0; // Assure que le volume est exactement toVol à la fin
        }


        settings.isFading = false;
    }

    /// <summary>
    /// VolumeToDB and DBToVolume are inverses for positive input: 0.5 gives about -6.02 dB and
    /// converts back to 0.5. Zero or less maps to -80 dB, which converts back to 0.0001.
    /// </summary>
    float VolumeToDB(float volume) {
        if (volume <= 0)
        {
            return -80; // Valeur minimale en décibels pour arrêter l'audio
        }
        return 20 * Mathf.Log10(volume);
    }

    float DBToVolume(float db) {
        return Mathf.Pow(10, db / 20);
    }

    IEnumerator RandomAmbianceSounds(AmbianceZone zone) {
        AmbianceSettings settings = GetAmbianceSettings(zone);
        if (settings.randomSounds.Length >= 1 && settings.randomAmbiance)
        {
            RandomAmbianceSound audio = GetRandomAmbianceSound(settings);
            if (audio.clip != null)
            {

                // The delay comes from the shared time range. The flag is checked again after the
                // wait, so a stop during the wait skips the sound.
                float waitTime = Random.Range(randomAmbianceTimeRange.x, randomAmbianceTimeRange.y);
                yield return new WaitForSeconds(waitTime);
                if (settings.randomAmbiance)
                {
                    if (audio.settings.isGlobal)
                    {
                        SoundManager.Instance.PlayAudioPitched(audio.clip, audio.settings.volume, Random.Range(0.9f, 1.1f));
                    }
                    else
                    {
                        // The sound is placed on the positive x and z side of the player, each
                        // offset between a quarter and a half of maxDistance; with maxDistance 40
                        // each is 10 to 20 units.
                        Vector3 pos = PlayerData.instace.playerTransform.position + new Vector3(
                                Random.Range(audio.settings.maxDistance / 4f, audio.settings.maxDistance / 2f),
                                0,
                                Random.Range(audio.settings.maxDistance / 4f, audio.settings.maxDistance / 2f)
                            );
                        SoundManager.Instance.PlayRandomPitchedAudioOnLocation(audio.clip, pos, audio.settings.volume, 0.9f, 1.1f, audio.settings.maxDistance, 1, AudioRolloffMode.Logarithmic);
                    }
                    randomSoundFailedInARow = 0;
                    // Waits for the clip length plus 1 s, so one zone's random sounds never
                    // overlap.
                    yield return new WaitForSeconds(audio.clip.length + 1);
                    // Instead of looping, the chain starts and stores a fresh coroutine, so
                    // StopRandomAmbiance always holds the current round; a stop or a null clip
                    // ends the chain.
                    if (settings.randomSoundCorutine != null && settings.randomAmbiance) //is not null if not stop
                    {
                        settings.randomSoundCorutine = RandomAmbianceSounds(zone);
                        StartCoroutine(settings.randomSoundCorutine);
                    }
                }

            }
            else
            {
                Debug.LogError("Random ambiance from: " + zone.ToString() + " returned a null audioclip");
            }
        }
        else
        {
            yield return null;
        }
    }
}
