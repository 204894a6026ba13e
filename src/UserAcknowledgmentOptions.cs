namespace BugReporter
{
	/// <summary>
	/// The answers that a question offers the user.
	/// </summary>
	public enum UserAcknowledgmentOptions
	{
		YesNo
	}
}
