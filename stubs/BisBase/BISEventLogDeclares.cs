// Stands in for the platform's BisBase.Core.BISEventLogDeclares, names used by its event log.
namespace BisBase.Core
{
	/// <summary>
	/// Names used by the platform's event log (logbook).
	/// </summary>
	public static class BISEventLogDeclares
	{
		/// <summary>
		/// The database role that writes the logbook.
		/// </summary>
		public static readonly string BISEventLog_WriterUserName = "LogbuchWriter";
	}
}
