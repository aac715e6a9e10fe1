using System.Collections.Generic;

namespace Ralveto.Data
{
    /// <summary>
    /// A register type whose values are translated through a dictionary of Value to Translation.
    /// </summary>
    public interface IDbComplexType : IDbType, IDictionary<uint, string>
    {
    }
}
