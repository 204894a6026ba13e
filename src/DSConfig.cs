/*
 * Defines a typed DataSet with two tables, Actions and ReplaceSymbols, each paired with a row
 * class whose properties read and write columns by name. The constructor adds both tables, and the
 * two properties find them again by table name. Each table overrides CreateInstance, GetRowType
 * and NewRowFromBuilder so that clones, copies and new rows keep the typed classes. Enumerating a
 * table walks its rows directly.
 */
using System;
using System.Collections;
using System.Data;

namespace BugReporter
{
	/// <summary>
	/// Typed data set of the action configuration: the actions to collect and the symbols that
	/// their paths may name. Columns are reached by name, so a copy needs no rebinding.
	/// </summary>
	[Serializable]
	public class DSConfig : DataSet
	{
		public DSConfig()
		{
			DataSetName = "DSConfig";
			// The names passed to the table base constructors are what Actions and ReplaceSymbols
			// look up; if they differ, the lookup finds no table and the property returns null.
			Tables.Add(new ActionsDataTable());
			Tables.Add(new ReplaceSymbolsDataTable());
		}

		public ActionsDataTable Actions
		{
			get { return (ActionsDataTable)Tables["Actions"]; }
		}

		public ReplaceSymbolsDataTable ReplaceSymbols
		{
			get { return (ReplaceSymbolsDataTable)Tables["ReplaceSymbols"]; }
		}

		/// <summary>
		/// One collection action per row.
		/// </summary>
		public class ActionsDataTable : DataTable, IEnumerable
		{
			public ActionsDataTable() : base("Actions")
			{
				foreach (string name in new string[] { "Category", "ActionName", "Type", "Path", "TargetFolder", "TargetFile" })
					Columns.Add(name, typeof(string));
				// Only TargetFile gets a default, so a new row left without it reads back as an
				// empty string. The other string and bool columns stay DBNull, and their row
				// properties throw InvalidCastException when read unset.
				Columns["TargetFile"].DefaultValue = string.Empty;
				foreach (string name in new string[] { "Recurse", "Enabled", "Locked", "Visible" })
					Columns.Add(name, typeof(bool));
			}

			/// <summary>
			/// Lets foreach run over the table itself; the rows come out as object and must be cast
			/// to ActionsRow.
			/// </summary>
			public IEnumerator GetEnumerator()
			{
				return Rows.GetEnumerator();
			}

			/// <summary>
			/// DataTable.Clone and Copy call this, so a copy is again an ActionsDataTable with the
			/// same columns.
			/// </summary>
			protected override DataTable CreateInstance()
			{
				return new ActionsDataTable();
			}

			protected override Type GetRowType()
			{
				return typeof(ActionsRow);
			}

			/// <summary>
			/// NewRow and rows loaded from data are built here, so every row of the table is an
			/// ActionsRow.
			/// </summary>
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new ActionsRow(builder);
			}
		}

		public class ActionsRow : DataRow
		{
			internal ActionsRow(DataRowBuilder rb) : base(rb)
			{
			}

			public string Category { get { return (string)this["Category"]; } set { this["Category"] = value; } }
			public string ActionName { get { return (string)this["ActionName"]; } set { this["ActionName"] = value; } }
			public string Type { get { return (string)this["Type"]; } set { this["Type"] = value; } }
			public string Path { get { return (string)this["Path"]; } set { this["Path"] = value; } }
			public string TargetFolder { get { return (string)this["TargetFolder"]; } set { this["TargetFolder"] = value; } }
			public string TargetFile { get { return (string)this["TargetFile"]; } set { this["TargetFile"] = value; } }
			public bool Recurse { get { return (bool)this["Recurse"]; } set { this["Recurse"] = value; } }
			public bool Enabled { get { return (bool)this["Enabled"]; } set { this["Enabled"] = value; } }
			public bool Locked { get { return (bool)this["Locked"]; } set { this["Locked"] = value; } }
			public bool Visible { get { return (bool)this["Visible"]; } set { this["Visible"] = value; } }
		}

		/// <summary>
		/// Symbols in action paths and where in the registry their values are read.
		/// </summary>
		public class ReplaceSymbolsDataTable : DataTable, IEnumerable
		{
			public ReplaceSymbolsDataTable() : base("ReplaceSymbols")
			{
				// All three columns are strings with no default, so each must be set before its
				// row property is read.
				foreach (string name in new string[] { "SymbolKey", "RegPath", "RegValueName" })
					Columns.Add(name, typeof(string));
			}

			public IEnumerator GetEnumerator()
			{
				return Rows.GetEnumerator();
			}

			/// <summary>
			/// As in ActionsDataTable, a clone stays a ReplaceSymbolsDataTable.
			/// </summary>
			protected override DataTable CreateInstance()
			{
				return new ReplaceSymbolsDataTable();
			}

			protected override Type GetRowType()
			{
				return typeof(ReplaceSymbolsRow);
			}

			/// <summary>
			/// Every row of this table is built as a ReplaceSymbolsRow.
			/// </summary>
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new ReplaceSymbolsRow(builder);
			}
		}

		public class ReplaceSymbolsRow : DataRow
		{
			internal ReplaceSymbolsRow(DataRowBuilder rb) : base(rb)
			{
			}

			public string SymbolKey { get { return (string)this["SymbolKey"]; } set { this["SymbolKey"] = value; } }
			public string RegPath { get { return (string)this["RegPath"]; } set { this["RegPath"] = value; } }
			public string RegValueName { get { return (string)this["RegValueName"]; } set { this["RegValueName"] = value; } }
		}
	}
}
