using UnityEngine;

public class MusicManager : MonoBehaviour
{
    [SerializeField] private AudioClip LobbyMusic;
    [SerializeField] private AudioClip BossBattleMusic;

    public void SetLobbyMusic()
    {
        PlayMusic(LobbyMusic);
    }

    /// <summary>
    /// Battle and no-battle clips come from the current dungeon preset.
    /// </summary>
    public void SetNoBattleMusic()
    {
        var generator = FindObjectOfType<DungeonGenerator>();
        PlayMusic(generator.Presets[generator.DungeonLevel].NoBattleMusic);
    }

    public void SetBattleMusic()
    {
        var generator = FindObjectOfType<DungeonGenerator>();
        PlayMusic(generator.Presets[generator.DungeonLevel].BattleMusic);
    }

    public void SetBossBattleMusic()
    {
        PlayMusic(BossBattleMusic);
    }

    /// <summary>
    /// A clip that is already playing is left running instead of restarting.
    /// </summary>
    private void PlayMusic(AudioClip clip)
    {
        AudioSource AU = GetComponent<AudioSource>();
        if (AU.clip == clip && AU.isPlaying)
        {
            return;
        }
        AU.clip = clip;
        AU.Play();
    }
}
