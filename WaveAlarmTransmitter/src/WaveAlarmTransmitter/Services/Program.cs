using System;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace WaveAlarmTransmitter.Services
{
	class Program
	{
		static async Task Main(string[] args)
		{
			// Replace with your actual API token
			string apiToken = "your-api-token-here";
			// Assuming the company ID is known or passed from the UI
			string companyId = "your-company-id-here";

			// Initialize the API client with the API token
			EvalinkApiClient client = new EvalinkApiClient(apiToken);

			// Retrieve device IDs for the company
			var deviceIds = await client.ListDeviceIdsAsync(companyId);

			// Proceed only if device IDs were found
			if (deviceIds != null)
			{
				Console.WriteLine("Device IDs:");
				foreach (var deviceId in deviceIds)
				{
					Console.WriteLine("- " + deviceId);
				}
			}
			else
			{
				Console.WriteLine("Failed to retrieve company or device IDs.");
			}

			// Example: Send an alarm using the first retrieved device ID
			if (deviceIds != null && deviceIds.Length > 0)
			{
				bool success = await client.SendAlarmAsync(
					companyId: companyId,
					deviceId: deviceIds[0],
					alarmCode: "BA",
					alarmValue: true,
					alarmZone: "1",
					alarmZoneName: "Garage",
					partition: "5",
					partitionName: "Office Building",
					message: "Intrusion detected in the garage"
				);

				Console.WriteLine($"Alarm sent for device {deviceIds[0]}: {(success ? "Success" : "Failed")}");
			}
		}
	}
}
