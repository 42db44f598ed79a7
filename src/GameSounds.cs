/// <summary>
/// Names of the sounds that code hands to dialogues. Each is a name in the sounds XML that
/// SoundControl.PlaySound plays.
/// </summary>
public class GameSounds
{
	// Voice lines of the restart dialogue (Level.WaitAndStartRestartDialog).
	public const string voice_restart = "voice_restart";
	public const string voice_restart_kate = "voice_restart_kate";
}
