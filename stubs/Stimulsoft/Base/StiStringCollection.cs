// Stand-in for the Stimulsoft reporting library: a list of strings.
using System.Collections.Generic;

namespace Stimulsoft.Base
{
    public class StiStringCollection : List<string>
    {
    }
}
