// Stand-in for the audio package's MasterAudio: only the two volumes that GamePlay sets; no sound.
public class MasterAudio
{
    public static float PlaylistMasterVolume;
    public static float MasterVolumeLevel;
}
