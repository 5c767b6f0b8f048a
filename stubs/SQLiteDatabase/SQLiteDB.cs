// Replacement for the engine's SQLite plugin (namespace SQLiteDatabase): the members the game calls,
// doing the work through Microsoft.Data.Sqlite. A failing statement raises SQLiteEventListener.onError
// and returns false, 0 or null; nothing here throws.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;

namespace SQLiteDatabase {

	public static class SQLiteEventListener {
		public delegate void ErrorHandler(string err);
		public static event ErrorHandler onError;

		internal static void Raise(string err) {
			onError?.Invoke(err);
		}
	}

	public class SQLiteDB {
		public enum DB_DataType { INTEGER, TEXT }

		public class DB_DataPair {
			public string fieldName;
			public string value;
		}

		public static SQLiteDB Instance { get; } = new SQLiteDB();

		public string DBLocation = "";
		SqliteConnection connection;

		public bool Exists => connection != null && File.Exists(connection.DataSource);

		// Opens the file name in DBLocation, made afresh when fresh is true.
		public bool CreateDatabase(string name, bool fresh) {
			return Run(() => {
				connection?.Dispose();
				string path = Path.Combine(DBLocation, name);
				Directory.CreateDirectory(DBLocation);
				if(fresh) File.Delete(path);
				connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString());
				connection.Open();
				return true;
			}, false);
		}

		public bool ConnectToDefaultDatabase(string name, bool fresh) {
			return CreateDatabase(name, fresh);
		}

		public object ExecuteScalar(string sql) {
			return Run(() => Command(sql).ExecuteScalar(), null);
		}

		public int Insert(string sql) {
			return Run(() => Command(sql).ExecuteNonQuery(), 0);
		}

		public int Insert(string table, List<DB_DataPair> dataPairs) {
			return Run(() => {
				SqliteCommand command = Command("");
				List<string> marks = new List<string>();
				for(int i = 0; i < dataPairs.Count; i++) {
					marks.Add("@p" + i);
					command.Parameters.AddWithValue(marks[i], dataPairs[i].value);
				}
				command.CommandText = "INSERT INTO " + table + "(" + string.Join(", ", dataPairs.ConvertAll(p => p.fieldName)) + ") VALUES(" + string.Join(", ", marks) + ")";
				return command.ExecuteNonQuery();
			}, 0);
		}

		public bool CreateTable(DBSchema schema) {
			return Run(() => Command("CREATE TABLE " + schema.name + " (" + string.Join(", ", schema.fields) + ")").ExecuteNonQuery() >= 0, false);
		}

		public DBReader GetAllData(string table) {
			return Run(() => new DBReader(Command("SELECT * FROM " + table).ExecuteReader()), null);
		}

		SqliteCommand Command(string sql) {
			SqliteCommand command = connection.CreateCommand();
			command.CommandText = sql;
			return command;
		}

		static T Run<T>(Func<T> work, T failed) {
			try {
				return work();
			} catch(Exception e) {
				SQLiteEventListener.Raise(e.Message);
				return failed;
			}
		}
	}

	public class DBSchema {
		internal readonly string name;
		internal readonly List<string> fields = new List<string>();

		public DBSchema(string name) {
			this.name = name;
		}

		public void AddField(string name, SQLiteDB.DB_DataType type, int size, bool notNull, bool primaryKey, bool autoIncrement) {
			fields.Add(name + " " + type + (notNull ? " NOT NULL" : "") + (primaryKey ? " PRIMARY KEY" : "") + (autoIncrement ? " AUTOINCREMENT" : ""));
		}
	}

	public class DBReader {
		readonly SqliteDataReader reader;

		internal DBReader(SqliteDataReader reader) {
			this.reader = reader;
		}

		public bool Read() {
			if(reader.Read()) return true;
			reader.Dispose();
			return false;
		}

		public string GetStringValue(string column) {
			return reader[column].ToString();
		}
	}
}
