/*
 * Enumerates kinds of database values; None is zero, the default.
 */
using System;

namespace GalneRia.Database
{
    public enum DBDataType
    {
        None,
        Text,
        Binary,
        Float,
        String,
        Int,
        DateTime,
        Decimal,
        Bool
    }
}
