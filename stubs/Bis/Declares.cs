// Stands in for the platform's Bis.SecureInfo.Declares, the key material that decodes stored
// database passwords.
namespace Bis.SecureInfo
{
	/// <summary>
	/// Keys for stored database credentials. There is no key material here: both are empty.
	/// </summary>
	public static class Declares
	{
		/// <summary>
		/// Empty: no key material.
		/// </summary>
		public static string BIS_CRYPTO_DBUSER_PWHASH()
		{
			return string.Empty;
		}

		/// <summary>
		/// Empty: no key material.
		/// </summary>
		public static string BIS_CRYPTO_DBUSER_VIKEY()
		{
			return string.Empty;
		}
	}
}
