using System.Collections.Generic;
using System.Data;

namespace GalneRia.Database
{
    /// <summary>
    /// The parameters that IDataAccess passes with a command.
    /// </summary>
    public class QueryParameterArray : List<IDataParameter>
    {
    }
}
