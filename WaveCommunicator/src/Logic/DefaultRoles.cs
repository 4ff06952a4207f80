using System.Collections.Generic;
using Wave_API_Communicator.Models;

namespace Wave_API_Communicator.Logic
{
    public static class DefaultRoles
    {
        /// <summary>
        /// The built-in roles of a REST API v2 server, which its userRoles list leaves out.
        /// </summary>
        public static List<Roles> Get()
        {
            return new List<Roles>
            {
                new Roles { id = "00000000-0000-0000-0000-100000000000", name = "Administrator" },
                new Roles { id = "00000000-0000-0000-0000-100000000002", name = "Advanced Viewer" },
                new Roles { id = "00000000-0000-0000-0000-100000000003", name = "Viewer" },
                new Roles { id = "00000000-0000-0000-0000-100000000004", name = "Live Viewer" }
            };
        }
    }
}
