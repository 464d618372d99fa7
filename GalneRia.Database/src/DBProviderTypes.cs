/*
 * Names database providers as distinct bit flags, so values can be combined and tested by masking.
 */
using System;

namespace GalneRia.Database
{
    [Flags]
    public enum DBProviderTypes
    {
        None = 0x00000000,
        SqlProvider = 0x00000001,
        OracleProvider = 0x00000002,
        OdbcProvider = 0x00000004,
        OleDBProvider = 0x00000008,
        XmlDataProvider = 0x00000010,
        MySqlProvider = 0x00000020,
        SqliteProvider = 0x00000040,
    }
}
