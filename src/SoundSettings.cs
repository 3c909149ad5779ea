/*
 * Copies the slider value into the global AudioListener volume, once at Start and whenever
 * ChangeVolume is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundSettings : MonoBehaviour
{
    [SerializeField] private float Volume;
    [SerializeField] private Slider VolumeSlider;

    private void Start()
    {
        ChangeVolume();
    }

    // Audio change
    public void ChangeVolume()
    {
        AudioListener.volume = VolumeSlider.value;

        Volume = VolumeSlider.value;
    }
}
