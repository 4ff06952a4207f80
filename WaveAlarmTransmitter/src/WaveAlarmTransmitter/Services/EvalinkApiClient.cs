/*
 * Talks to the Evalink HTTP API with a bearer token: one call looks up a company's device IDs, and
 * another posts an alarm for a device. The base URL comes from the EVALINK_API_URL environment
 * variable, with a fixed default. Both methods catch every exception and report problems only on
 * the console. Callers therefore get an empty array or false instead of an error, and nothing is
 * retried.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
namespace WaveAlarmTransmitter.Services
{
	public class EvalinkApiClient
	{
		private readonly string _apiToken;
		private readonly HttpClient _httpClient;
		/// <summary>
		/// This is read once when the instance is created. A variable that is set but empty is used
		/// as it is, because ?? replaces only null.
		/// </summary>
		private readonly string _baseUrl = Environment.GetEnvironmentVariable("EVALINK_API_URL") ?? "https://talos-app.io/api";

		public EvalinkApiClient(string apiToken)
		{
			_apiToken = apiToken;
			// The Authorization header is set once on this instance's own HttpClient, so every
			// request from the instance carries the token.
			_httpClient = new HttpClient();
			_httpClient.DefaultRequestHeaders.Add("Authorization", "Bearer " + _apiToken);
		}

		// Method to list all device IDs for the company
		public async Task<string[]> ListDeviceIdsAsync(string companyId)
		{
			try
			{
				// Validate company ID
				if (string.IsNullOrEmpty(companyId))
				{
					Console.WriteLine("Company ID must be provided or retrieved from the UI.");
					return Array.Empty<string>();
				}

				// Prepare request to Evalink API to list devices by company ID
				HttpResponseMessage response = await _httpClient.GetAsync($"{_baseUrl}/device-service/devices/search/findByCompanyId?companyId={companyId}");

				if (response.IsSuccessStatusCode)
				{
					// Parse response and extract device IDs
					var responseContent = await response.Content.ReadAsStringAsync();
					// Invalid JSON, or an id that is not a JSON string, throws here or in the
					// select below. The outer catch then turns it into an empty array.
					var json = JsonNode.Parse(responseContent);
					// The devices are expected under _embedded.devices. If any level is missing,
					// the null-conditional chain gives null and the method returns empty.
					var deviceArray = json?["_embedded"]?["devices"]?.AsArray();

					if (deviceArray == null || deviceArray.Count == 0)
					{
						Console.WriteLine("No devices found for the specified company.");
						return Array.Empty<string>();
					}

					// Extract the device IDs from the list of devices
					var deviceIds = deviceArray
						.Select(device => device?["id"]?.GetValue<string>())
						.Where(id => !string.IsNullOrEmpty(id))
						.ToArray();

					// Ids that are null or empty have already been dropped. For example, three
					// devices with one missing id give two IDs.
					Console.WriteLine($"Found {deviceIds.Length} devices for company {companyId}: {string.Join(", ", deviceIds)}");
					return deviceIds;
				}
				else
				{
					var errorContent = await response.Content.ReadAsStringAsync();
					Console.WriteLine($"Failed to retrieve devices. Status: {response.StatusCode}, Error: {errorContent}");
					return Array.Empty<string>();
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine("Error retrieving company or device IDs: " + ex.Message);
				return Array.Empty<string>();
			}
		}

		// Method to send an alarm via POST /alarms
		public async Task<bool> SendAlarmAsync(string companyId, string deviceId, string alarmCode, bool alarmValue,
											  string alarmZone = null, string alarmZoneName = null, string partition = null,
											  string partitionName = null, string message = null)
		{
			// alarmTimestamp is the current UTC time in whole Unix milliseconds. Zone and
			// partition arguments left null are still sent as null properties, because these
			// serializer options do not skip nulls. A null message is replaced by the fixed
			// default text.
			try
			{
				// Prepare alarm request payload
				var alarmRequest = new
				{
					companyId,
					deviceId,
					alarmCode,
					alarmValue,
					alarmTimestamp = (long)(DateTime.UtcNow - DateTime.UnixEpoch).TotalMilliseconds,
					alarmZone,
					alarmZoneName,
					partition,
					partitionName,
					protocol = "virtual-dc09-receiver",
					informationMetadata = new[]
					{
						new { information = "message", value = message ?? "Alarm triggered from C# application" },
						new { information = "latitude", value = "38.8951" },
						new { information = "longitude", value = "-77.0364" }
					}
				};

				// Serialize the request to JSON
				var jsonContent = JsonSerializer.Serialize(alarmRequest, new JsonSerializerOptions
				{
					PropertyNamingPolicy = JsonNamingPolicy.CamelCase
				});

				var content = new StringContent(jsonContent, Encoding.UTF8, "application/json");

				// Send POST request to /alarms endpoint
				HttpResponseMessage response = await _httpClient.PostAsync($"{_baseUrl}/alarms", content);

				// Only a 2xx status counts as success. On failure the body is read just for the
				// console message.
				if (response.IsSuccessStatusCode)
				{
					Console.WriteLine("Alarm sent successfully!");
					return true;
				}
				else
				{
					var errorContent = await response.Content.ReadAsStringAsync();
					Console.WriteLine($"Failed to send alarm. Status: {response.StatusCode}, Error: {errorContent}");
					return false;
				}
			}
			catch (Exception ex)
			{
				// Network errors and HttpClient timeouts also end here as false.
				Console.WriteLine("Error sending alarm: " + ex.Message);
				return false;
			}
		}
	}
}
