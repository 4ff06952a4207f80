/*
 * Checks the Wave connection and gathers what a setup view needs. It fetches server info and binds
 * to the given server ID, or else to the first listed server. It optionally loads that server's
 * cameras, sets a status text and the link types offered by the server's version, then loads user
 * groups and users. With no servers it returns early, carrying only the status and the empty
 * server list.
 */
using WaveAlarmTransmitter.Services;
using Wave_API_Communicator.Models;
using WaveCommunicator;

namespace WaveAlarmTransmitter.Logic
{
    public static class WaveConnectionTest
    {
        /// <summary>
        /// Fields not reached stay null, such as Cameras when fetch is false, or everything past
        /// ServerInfo after the early return.
        /// </summary>
        public class WaveConnectionResult
        {
            public string WaveConnectionStatus { get; set; }
            public string ServerBind { get; set; }
            public List<WaveDevices> Cameras { get; set; }
            public List<string> DropdownLinkType { get; set; }
            public List<Roles> UserGroups { get; set; }
            public List<SystemInfo> ServerInfo { get; set; }
            public List<Users> Users { get; set; }
        }

        public static async Task<WaveConnectionResult> TestWaveConnectionAsync(WaveEventHandler waveCommunicator, string serverID = "", bool fetch = true)
        {
            var result = new WaveConnectionResult();
            result.WaveConnectionStatus = "Connecting to cloud...";
            result.ServerInfo = await MainService.GetWaveServersInfo(waveCommunicator);
            if (result.ServerInfo.Count == 0)
            {
                result.WaveConnectionStatus = "No connection to Server";
                return result;
            }
            else
            {
                if (string.IsNullOrEmpty(serverID))
                {
                    result.ServerBind = result.ServerInfo[0].id;
                }
                else
                {
                    result.ServerBind = serverID;
                }
            }

            if (!string.IsNullOrEmpty(result.ServerBind))
                if (fetch)
                {
                    result.Cameras = await MainService.GetWaveDevicesInfo(waveCommunicator, result.ServerBind);

                }
            // A serverID absent from the list gives "Not connected to Server" and no link types,
            // although cameras were still requested for it.
            var serverInfo = result.ServerInfo.FirstOrDefault(obj => obj.id == result.ServerBind);
            if (serverInfo != null)
            {
                result.WaveConnectionStatus = $"Connected to Server ver: {serverInfo.version}";
                // Only the first character is compared, so a version such as "6.2" adds the
                // "Temporary user" option.
                if (serverInfo.version.Substring(0, 1) == "6")
                {
                    result.DropdownLinkType = ["Temporary user", "Remote camera", "Local camera"];
                }
                else
                {
                    result.DropdownLinkType = ["Remote camera", "Local camera"];
                }
            }
            else
            {
                result.WaveConnectionStatus = "Not connected to Server";
            }

            result.UserGroups = await MainService.GetWaveUserGroups(waveCommunicator);
            result.Users = await MainService.GetWaveUsers(waveCommunicator, true);
            return result;
        }
    }
}
