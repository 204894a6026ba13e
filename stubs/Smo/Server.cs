// Stands in for SMO's Microsoft.SqlServer.Management.Smo.Server (SQL Server Management Objects);
// here a PostgreSQL server reached through Npgsql.
using Microsoft.SqlServer.Management.Common;

namespace Microsoft.SqlServer.Management.Smo
{
	/// <summary>
	/// A database server, reached through its <see cref="ServerConnection"/>.
	/// </summary>
	public class Server
	{
		public Server(ServerConnection serverConnection)
		{
			ConnectionContext = serverConnection;
			Databases = new DatabaseCollection(serverConnection);
		}

		/// <summary>
		/// The connection given to the constructor.
		/// </summary>
		public ServerConnection ConnectionContext { get; private set; }

		/// <summary>
		/// The databases of the server, looked up by name.
		/// </summary>
		public DatabaseCollection Databases { get; private set; }
	}
}
