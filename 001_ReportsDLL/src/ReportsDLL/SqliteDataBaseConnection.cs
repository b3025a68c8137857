/*
 * Wraps a SQLite connection that is opened read-only when the object is constructed, and hands out
 * command wrappers that run queries on it. The connection stays open until Close is called, so
 * every reader must be consumed before then.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;

namespace ReportsDLL
{
    class SqliteDataBaseConnection
    {
        private SQLiteConnection connection;
        public SqliteDataBaseConnection(String AFileDB)
        {
            // The file name is inserted directly into the connection string, and the database is
            // opened read-only in SQLite format 3.
            connection = new SQLiteConnection("Data Source=" + AFileDB + ";Version=3;Read Only=True;", true);
            connection.Open();
        }
        public SqliteDataBaseCommand CreateSqliteDataBaseCommand(String commandText)
        {
            return new SqliteDataBaseCommand(new SQLiteCommand(commandText, connection));
        }

        public void Close()
        {
            connection.Close();
        }
    }

    class SqliteDataBaseCommand
    {
        private SQLiteCommand command;
        public SqliteDataBaseCommand(SQLiteCommand Acommand)
        {
            this.command = Acommand;
        }
        public DbDataReader GetDataReader()
        {
            return this.command.ExecuteReader();
        }
    }
}
