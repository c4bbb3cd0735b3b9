/// <summary>
/// Two enums: the paddle audio's stop/play state and its play phase.
/// </summary>
public enum PaddleAudioState
{
    STOPPED,
    PLAYING,
    STOPPING
}

public enum PaddleAudioPlayState
{
    STARTING,
    LOOPING
}
