// Stand-in for the SQLite4Unity3d plug-in: its connection handed on to sqlite-net-pcl, and the attributes of the
// models (sqlite-net ignores them). Not SQLite4Unity3d.
using System;

namespace SQLite4Unity3d
{
    public class SQLiteConnection : SQLite.SQLiteConnection
    {
        public SQLiteConnection(string databasePath) : base(databasePath) { }
    }

    public class PrimaryKeyAttribute : Attribute { }
}
