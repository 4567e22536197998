/*
 * Emergency flasher. While enabled, it swaps a material and switches a light every interval
 * seconds, and it loops a siren clip on an AudioSource added on demand. OnOff and SetActive switch
 * it on or off; Stop leaves it dark and silent.
 */
using UnityEngine;

public class Blinker : MonoBehaviour {
    public Material blinkOn;
    public Material blinkOff;
    public Light light;
	public AudioClip sirenClip;
    public float interval;
    public float lightIntensity;
    public Transform flasherPlace1;
    public Transform flasherPlace2;
    float time;
    bool blink;
    bool enable;
    Renderer rend;
	AudioSource audioSource;

	void Awake() {
		rend = GetComponent<Renderer>();
	}

    void Start () {
        time = interval;
		Stop();
    }

    /// <summary>
    /// Each enable moves the flasher to one of two mount points picked at random. Random.Range with
    /// ints excludes 2, so rndPlace is 0 or 1.
    /// </summary>
    void OnEnable() {
		int rndPlace = Random.Range(0, 2);
		Transform place = rndPlace == 0 ? flasherPlace1 : flasherPlace2;
		transform.position = place.position;
		transform.rotation = place.rotation;
	}

    void Update () {
        if (enable) {
			time -= Time.deltaTime;
            if (time <= 0) {
                time = interval;
				blink = !blink;
				rend.material = blink ? blinkOn : blinkOff;
                light.intensity = blink ? lightIntensity : 0;
            }
        }
    }

    public void OnOff() {
       enable = !enable;
		if (enable) {
			Play();
		} else {
			Stop();
		}
    }

	void OnDisable() {
		Stop();
	}

    public void SetActive(bool enabled) {
        enable = enabled;
		if (enable) {
			Play();
		} else {
			Stop();
		}
    }

	void Play() {
		if (!audioSource) {
			audioSource = gameObject.AddComponent<AudioSource>();
		}
		audioSource.clip = sirenClip;
		audioSource.loop = true;
		audioSource.Play();
	}

	public void Stop() {
		enable = false;
		if (!audioSource) {
			audioSource = gameObject.AddComponent<AudioSource>();
		}
		audioSource.Stop();
		rend.material = blinkOff;
		light.intensity = 0;
	}
}
