// Stands in for the platform's BisBase.Core.BISDBUserHelper, which reads a database user's
// stored credentials from a file.
namespace BisBase.Core
{
	/// <summary>
	/// Gives the credentials of a database user.
	/// </summary>
	public static class BISDBUserHelper
	{
		/// <summary>
		/// Returns { userName, password }. The password is empty: PostgreSQL trusts local
		/// connections where this runs, so nothing is read or decoded and the keys are not used.
		/// </summary>
		public static string[] GetDBUserInfoFromFile(string userName, string[] keys)
		{
			return new string[] { userName, string.Empty };
		}
	}
}
