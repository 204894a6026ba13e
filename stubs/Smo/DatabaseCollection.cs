// Stands in for SMO's Microsoft.SqlServer.Management.Smo.DatabaseCollection (SQL Server
// Management Objects); here the databases of a PostgreSQL server.
using Microsoft.SqlServer.Management.Common;

namespace Microsoft.SqlServer.Management.Smo
{
	/// <summary>
	/// The databases of a server, looked up by name.
	/// </summary>
	public class DatabaseCollection
	{
		readonly ServerConnection connection;

		internal DatabaseCollection(ServerConnection connection)
		{
			this.connection = connection;
		}

		/// <summary>
		/// The database of that name, or null when the server has none. The name must match as
		/// PostgreSQL stores it (names created unquoted are lower case).
		/// </summary>
		public Database this[string name]
		{
			get
			{
				object found = connection.ExecuteScalar("select 1 from pg_database where datname = @name", name);
				if (found == null)
				{
					return null;
				}
				return new Database(connection, name);
			}
		}
	}
}
