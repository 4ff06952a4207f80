using System;
using System.Collections.Generic;
using System.Linq;
using Wave_API_Communicator.Models;

namespace Wave_API_Communicator.Logic
{
    public static class Extract
    {
        /// <summary>Splits each device's capability flags ("ptz|audio") into its Capabilities list.</summary>
        public static List<WaveDevices> DeviceCapabilities(List<WaveDevices> devices)
        {
            foreach (var device in devices)
            {
                device.Capabilities = (device.capabilities ?? string.Empty)
                    .Split(new[] { '|', ',' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                    .ToList();
            }
            return devices;
        }
    }

    public static class GetFullEvent
    {
        /// <summary>
        /// Wraps the ec2 rules; a filter keeps the rules whose event or action type contains it,
        /// ignoring case (e.g. "softwareTrigger", "httpRequest").
        /// </summary>
        public static List<FullEvent> GetFullEvents(List<Event> events, string filter)
        {
            return events
                .Where(e => string.IsNullOrEmpty(filter)
                    || (e.eventType ?? string.Empty).Contains(filter, StringComparison.OrdinalIgnoreCase)
                    || (e.actionType ?? string.Empty).Contains(filter, StringComparison.OrdinalIgnoreCase))
                .Select(e => new FullEvent { Event = e })
                .ToList();
        }
    }
}
