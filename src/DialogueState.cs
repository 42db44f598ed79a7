/// <summary>
/// What DialogueScript.CheckStartedDialogue returns: the running dialogue's number, or isNotStarted.
/// </summary>
public static class DialogueState
{
	public const int isNotStarted = 0;
}
