/*
 * Runs as a hosted service that loads the settings, starts one background loop that drains two
 * alarm queues, and starts a polling task for each alarm transmission with a positive polling
 * time. Incoming objects reach IncomingMessage, which queues them by type name and signals a
 * semaphore. ProcessQueue then sends WaveData alarms to every matching SIA or webhook
 * transmission, retrying failed sends, and handles GenericData commands such as a polling restart.
 * The static settings, queues, polling token list and server count are shared by the queue loop,
 * the polling tasks and the static helpers that other code calls for settings, licences and Wave
 * rules.
 */
using ArrivalNetLogging;
using System.Diagnostics;
using WaveAlarmTransmitter.Data;
using WaveAlarmTransmitter.Logic;
using SettingsEngine;
using static SettingsEngine.Settings;
using Microsoft.Extensions.Hosting;
using SIA_Sender;
using WaveCommunicator;
using WaveCommunicator.Models;
using System.Collections.Concurrent;
using System.Security.Cryptography;
using Wave_Alarm_Transmitter;
using System.Web;
using System.Net.Security;
using static WaveAlarmTransmitter.Logic.Validate;
using Wave_API_Communicator.Models;
using WaveAlarmTransmitter.Models.License;
using Ads = WaveAlarmTransmitter.Logic.ApplicationLicense;
using static WaveAlarmTransmitter.Logic.WaveRules;

namespace WaveAlarmTransmitter.Services;

public class MainService : IHostedService
{
    /// <summary>
    /// Shared settings object read by the queue loop, the polling setup and the server count. It is
    /// replaced by GetInitialSettings at start and by every GetAllSettings call.
    /// </summary>
    public static AllSettings allSettings;
    /// <summary>
    /// Settings engine instance, used for reading, saving, licence checks and hashing. Every static
    /// helper that touches it assumes GetInitialSettings has already run.
    /// </summary>
    public static Settings settings;

    /// <summary>
    /// Cancels only the queue loop. Polling tasks each have their own source in
    /// pollingCancellationTokens.
    /// </summary>
    private readonly CancellationTokenSource processQueueToken = new();
    /// <summary>
    /// Handlers are inserted at index 0, and StartSIAPollingTask takes index 0, so the insert must
    /// come right before the start call.
    /// </summary>
    private static List<SIAHandler> SIAPollingHandler = new();
    /// <summary>
    /// One sender instance is shared by every SIA transmission sent from the queue loop.
    /// </summary>
    private static SIAHandler siaSender = new();
    static List<WebhookPolling> webhookPolling = new();
    /// <summary>
    /// One source per started polling task. StopAsync and the restart command cancel all of them.
    /// </summary>
    static List<CancellationTokenSource> pollingCancellationTokens = new List<CancellationTokenSource>();
    static ConcurrentQueue<WaveData> waveDataQueue = new();
    static ConcurrentQueue<GenericData> genericDataQueue = new();
    /// <summary>
    /// Released once for each IncomingMessage call, including calls that queue nothing. Its count
    /// can therefore be higher than the number of queued items.
    /// </summary>
    static SemaphoreSlim queueSemaphore = new(0); // Initial count is 0
    private Task queueTask;
    /// <summary>
    /// Number of Wave servers counted by GetNumberOfWaveServersAsync, written from background
    /// tasks. ProcessMessage compares it with the licence count before each send.
    /// </summary>
    private static int countServers = 0;

    /// <summary>
    /// Settings are loaded first because the queue loop and the polling setup both read
    /// allSettings. The server count runs in the background, so until it finishes countServers
    /// stays 0 and the licence gate lets alarms through for any licence count of zero or more.
    /// </summary>
    public async Task StartAsync(CancellationToken ct)
    {
        Logger.LogMessage("[INFO] Starting service");
        this.GetInitialSettings();
        // The loop runs on the thread pool and waits on the semaphore, so items queued before
        // polling starts are still handled.
        queueTask = Task.Run(() => ProcessQueue(processQueueToken.Token));

        await InitializingPolling(); 

        _ = Task.Run(GetLicenseInfo);
    }

    public async Task StopAsync(CancellationToken ct)
    {
        // The queue loop is stopped and awaited first. The polling tasks are only signalled
        // afterwards and are not awaited.
        if (processQueueToken != null) // Cancel the processing task
        {
            processQueueToken.Cancel();
            try
            {
                // ProcessQueue catches OperationCanceledException itself and leaves its loop, so
                // this await normally completes without throwing.
                await queueTask; // Await the processing task (may throw OperationCanceledException)
            }
            catch (OperationCanceledException) { }
            catch (Exception e) { Logger.LogMessage($"[ERROR] alarm queue stopped with exception: {e}"); }
        }
        Parallel.ForEach(pollingCancellationTokens, (CancellationTokenSource cts) => {cts.Cancel();}); 
    }

    /// <summary>
    /// A settings file that fails with InvalidCastException or InvalidDataException is rebuilt by
    /// constructing Settings with true. Any other exception leaves this method and fails
    /// StartAsync.
    /// </summary>
    private void GetInitialSettings()
    {
        try
        {
            settings = new Settings(Startup.applicationName, false);
            Logger.LogMessage("[INFO] Settings read successfully");
        }
        catch (InvalidCastException e)
        {
            Logger.LogMessage("[INFO] " + e.Message + ", creating a new settings file");
            settings = new Settings(Startup.applicationName, true);
        }
        catch (InvalidDataException e)
        {
            Logger.LogMessage("[INFO] " + e.Message + ", creating a new settings file");
            settings = new Settings(Startup.applicationName, true);
        }

        // The argument true asks the engine to read from disk, as the readFromdisk parameter of
        // GetAllSettings below indicates.
        allSettings = settings.GetAllSettings(true);
    }

    /// <summary>
    /// An async void method cannot be awaited by a caller, so this catch is the only place a
    /// counting failure ends up. On failure countServers keeps its previous value.
    /// </summary>
    private async void GetLicenseInfo()
    {
        try
        {
            var _count = await GetNumberOfWaveServersAsync();
            countServers = _count;
        }
        catch (Exception e)
        {
            Logger.LogMessage($"[WARNING] Could not count the Wave servers in use: {e.Message}");
        }
    }

    /// <summary>
    /// Only transmissions with a polling time above zero get a polling task. They are set up one
    /// after another, each followed by the 100 ms pause in SetupPollingAsync.
    /// </summary>
    private static async Task<int> InitializingPolling()
    {
        var alarmTransmissionsList = allSettings.AlarmTransmission.Where(at => at.Pollingtime > 0).ToList();
		foreach (var alarmTransmission in alarmTransmissionsList)
        {
            await SetupPollingAsync(alarmTransmission);
        }
        Logger.LogMessage($"[DEBUG] Initialized {pollingCancellationTokens.Count} polling threads");
        // The count covers every token in the shared list, not only the ones added by this call.
        // After the restart command clears the list, the two counts are the same.
        return pollingCancellationTokens.Count;
    }

    public static async Task<OnlineLicense> ActivateLicenseOnline(string HardwareID, string Licensekey, string ApplicationName)
    {
        return await Ads.ActivateLicenseOnline(HardwareID, Licensekey, ApplicationName);
    }

    /// <summary>
    /// Each pass takes at most one item from each queue and then sleeps one second, so the queues
    /// drain at a rate of about one item per second each.
    /// </summary>
    static async Task ProcessQueue(CancellationToken token)
    {
        while (!token.IsCancellationRequested)
        {
            try
            {
                // Throws OperationCanceledException on stop, which is caught below and ends the
                // loop.
                await queueSemaphore.WaitAsync(token);  // Wait for a signal

                // The loop drains both queues on one semaphore signal; it uses the
                // non-short-circuit | so both IsEmpty checks always run. Extra releases left over
                // from drained items just cause an empty pass later. A stop ends it even while an
                // item waits for its retry.
                while ((!waveDataQueue.IsEmpty | !genericDataQueue.IsEmpty) && !token.IsCancellationRequested)
                {
                    if (waveDataQueue.TryDequeue(out WaveData waveData))
                    {
                        Logger.LogMessage("[DEBUG] Processing vms data");
                        bool successfullTransmit = false;
                        // An item is due once its AddedDate is in the past. A fresh item whose
                        // AddedDate was set when it was created is sent on its first pass.
                        bool due = waveData.AddedDate < DateTime.UtcNow;
                        if (due)
                        {
                            // A send that throws counts as a failed send, so the item is retried.
                            try
                            {
                                // Returns false on a licence shortfall or on a failed send. Both
                                // cases lead to the retry below.
                                successfullTransmit = await ProcessMessage(waveData);
                            }
                            catch (Exception e)
                            {
                                Logger.LogMessage("[ERROR] Exception: " + e.Message);
                            }
                        }

                        // At most 3 retries: after a failed send the item gets a new due time and
                        // SendRetries goes up by one; an item still waiting for its due time is
                        // requeued unchanged. Once SendRetries reaches 3 the next failed send drops it.
                        if (!successfullTransmit && (waveData.SendRetries < 3 || !due))
                        {
                            if (due)
                            {
                                waveData.AddedDate = DateTime.UtcNow.AddMinutes(1);
                                waveData.SendRetries++;
                            }
                            // The item goes to the back of the queue. While it waits, each
                            // one-second pass dequeues it, finds it not due and puts it back.
                            waveDataQueue.Enqueue(waveData);
                        }

                        Logger.LogMessage($"[DEBUG] Queue data proccessed, {waveDataQueue.Count} left in the queue");
                    }
                    // The result of ProcessMessage is ignored here, so a generic item is never
                    // requeued.
                    if (!genericDataQueue.IsEmpty && genericDataQueue.TryDequeue(out GenericData genericData)) //Keep genericData in an own queue until tested properly
                    {
                        Logger.LogMessage("[DEBUG] Processing generic data");
                        await ProcessMessage(genericData);
                    }

                    // Thread.Sleep blocks the pool thread for the pause, and it also runs after a
                    // pass where nothing was due.
                    Thread.Sleep(1000);
                }
            }
            catch (OperationCanceledException)
            {
                // Raised by WaitAsync when the token is cancelled.
                Logger.LogMessage("[INFO] Queue processing cancelled");
                break; // Exit the loop if cancellation is requested
            }
            catch (Exception e)
            {
                // Any other exception is logged and the outer loop waits for the next signal. An
                // item that was dequeued when the exception happened is not put back.
                Logger.LogMessage("[ERROR] Exception: " + e.Message);
            }
        }
    }

    //Function to add eventData to the queue
    public static void IncomingMessage(Object eventargs)
    {
        // The match uses the exact runtime type name, so an object of a derived type is not queued
        // under either name.
        string datatype = eventargs.GetType().Name;

        if (datatype == "WaveData")
        {
            WaveData waveData = (WaveData)eventargs;
            waveDataQueue.Enqueue(waveData); // Add to the queue
        }

        if (datatype == "GenericData")
        {
            GenericData genericData = (GenericData)eventargs;
            genericDataQueue.Enqueue(genericData); // Add to the queue
        }
        // The release happens even when the object matched neither type, which only causes one
        // empty pass.
        queueSemaphore.Release(); // Signal the processing task
    }

    /// <summary>
    /// The licence gate comes before the type dispatch, so it also blocks GenericData commands such
    /// as the restart when more servers are counted than licensed.
    /// </summary>
    private static async Task<bool> ProcessMessage(Object eventargs)
    {
        bool success = false;
        string datatype = eventargs.GetType().Name;

        if (countServers > GetAmountOfLicenses())
        {
            Logger.LogMessage("[WARNING] You don't have enough licenses, alarms will not be sent");
            return false;
        }

		if (datatype == "WaveData")
        {
			success = await ProcessWaveData(eventargs);
			if (!success)
				Logger.LogMessage("[WARNING] Incoming alarm contains a cameraID that does not exist in any transmission setting");

			return success; 
        }
        else if (datatype == "GenericData")
        {
			success = await ProcessGenericData(eventargs);

			return success; 
        }
		return false;
	}

    /// <summary>
    /// Returns true when the alarm needs no retry. That covers a send to at least one transmission,
    /// or a camera ID that no transmission lists. It returns false for a bad format or when every
    /// matching send failed.
    /// </summary>
    private static async Task<bool> ProcessWaveData(Object eventargs)
    {
		bool waveDataTransmitted = false;
        string cameraId = string.Empty;
		var waveData = (WaveData)eventargs;

        // Takes up to the first two characters, upper-cased. A null Message gives a null prefix,
        // which goes to ContainsTwoUpperCaseLetters as it is.
        string prefix = waveData?.Message?.Substring(0, Math.Min(2, waveData.Message.Length)).ToUpper();
        if (!ContainsTwoUpperCaseLetters(prefix))
        {
            Logger.LogMessage($"[WARNING] Incoming alarm has the wrong format and will not be transmitted: {waveData?.Message ?? "null"}");
            return false;
        }

        // The message is expected as two space-separated tokens, an account token then a GUID
        // token. Extra spaces are dropped by RemoveEmptyEntries, so "AB12345  {guid}" still gives
        // two tokens.
        string[] message = waveData.Message.Contains(' ') ? waveData.Message.Split(' ', StringSplitOptions.RemoveEmptyEntries) :  new string[] { waveData.Message };
        Guid parsedGuid;
        // ExtractGuid is called once for the check and again for the value. cameraId is the GUID
        // in its default string form, which has no braces.
        if (message.Length == 2 && Guid.TryParse(ExtractGuid(message[1]).ToString(), out parsedGuid))
        {
            parsedGuid = ExtractGuid(message[1]);
            cameraId = parsedGuid.ToString();
        }
        else
        {
            Logger.LogMessage($"[WARNING] Invalid message format or GUID: {waveData.Message}");
            return false;
        }
        
        //Loop through all transmission settings and send depending of the type of them.
        bool cameraPresent = false;
        // Every camera of every transmission is tried, so one alarm can go to several
        // transmissions. A single successful send makes the whole item count as sent, even if
        // others failed.
        foreach (var alarmTransmission in allSettings.AlarmTransmission)
        {
            foreach (var waveCamera in alarmTransmission.WaveCameraList)
            {
                var isTransmitted = await ProcessAlarmType(waveData, waveCamera, alarmTransmission, cameraId, message);
                if (isTransmitted.cameraPresent)
                    cameraPresent = true;
				if (isTransmitted.success) 
                    waveDataTransmitted = true;
            }
        }

        if (!cameraPresent)
        {
            Logger.LogMessage("[WARNING] CameraID from incoming message is not in any transmission setting or has the wrong format, check your Wave rule");
            // Set to true so that an alarm for an unknown camera is dropped instead of being
            // retried.
            waveDataTransmitted = true;
        }

        return waveDataTransmitted;
	}

    private static async Task<bool> ProcessGenericData(Object eventargs) //Keep genericData in an own queue until tested properly
	{
        var genericData = (GenericData)eventargs;
        // Only this exact message string does anything. Any other generic data is accepted and
        // ignored.
        if (genericData.message == "RestartService.AlarmTransmitter")
        {
            Logger.LogMessage("[INFO] Restarting alarm transmitter service");
            Logger.LogMessage($"[DEBUG] Killing {pollingCancellationTokens.Count} polling threads");
            // Cancels every running polling task, then clears the list so that InitializingPolling
            // starts a fresh count.
            Parallel.ForEach(pollingCancellationTokens, (CancellationTokenSource cts) => {cts.Cancel();});
            pollingCancellationTokens.Clear();
            Logger.LogMessage($"[DEBUG] Now {pollingCancellationTokens.Count} polling tokens is left");
            // Polling is restarted in the background with the current allSettings. The handler
            // lists are not cleared, and the new handlers are inserted ahead of the old ones.
            _ = Task.Run(async () => { try { await InitializingPolling(); } catch (Exception ex) { Logger.LogMessage($"[DEBUG] Failed to initialize polling {ex}"); } });
        }

        return true;
	}

    private static async Task SetupPollingAsync(AlarmTransmission alarmTransmission)
    {
        // Transmission types other than these three get no polling task, but they still pause for
        // the 100 ms below.
        switch (alarmTransmission.Type)
        {
            case "SIA":
                SIAPollingHandler.Insert(0, new SIAHandler());
                await StartSIAPollingTask(alarmTransmission);
                break;
            case "EvalinkWebhook":
				// An EvalinkWebhook transmission is only polled when AccountNumber is not empty.
				if (alarmTransmission.AccountNumber != string.Empty) //account number is required on this field on old settings, this field is not in use and can be cleared
				{
                    webhookPolling.Insert(0, new WebhookPolling());
                    await StartWebhookPollingTask(alarmTransmission);
				}
				break;
			case "WebHook":
                // A WebHook transmission is only polled when SecondaryIP is not empty.
                if (alarmTransmission.SecondaryIP != string.Empty) //AccountNumber field is replaced with SecondaryIP, This field is not being used in type webhook and can not be cleared.
                {
                    webhookPolling.Insert(0, new WebhookPolling());
                    await StartWebhookPollingTask(alarmTransmission);
                }
                break;
        }

        // Blocks the calling thread for 100 ms after each transmission, so the polling tasks start
        // at least that far apart.
        Thread.Sleep(100);
    }

    static async Task StartWebhookPollingTask(AlarmTransmission alarmTransmission)
    {
        var cancellationTokenSource = new CancellationTokenSource();
        // The token is registered before the task starts, so a stop or restart that happens right
        // after this call can still cancel it.
        pollingCancellationTokens.Add(cancellationTokenSource);
        // The handler is taken before the task starts, so a later insert at index 0 can't swap it.
        var handler = webhookPolling[0];
        // The method returns once the task is queued. Exceptions from the polling loop are only
        // logged, and its token stays in the list.
        _ = Task.Run(async () => { try { await handler.StartPolling(alarmTransmission, cancellationTokenSource); } catch (Exception ex) { Logger.LogMessage($"[DEBUG] Failed to initialize polling {ex}"); } });
    }

    static async Task StartSIAPollingTask(AlarmTransmission alarmTransmission)
    {
        var cancellationTokenSource = new CancellationTokenSource();
        pollingCancellationTokens.Add(cancellationTokenSource);
        // Index 0 holds the handler that SetupPollingAsync inserted just before calling this
        // method.
        var handler = SIAPollingHandler[0];
        _ = Task.Run(async () => { try { await handler.StartPolling(alarmTransmission, cancellationTokenSource); } catch (Exception ex) { Logger.LogMessage($"[DEBUG] Failed to initialize polling {ex}"); } });
    }
   
    /// <summary>
    /// Returns true when the item must not be retried: either a successful send or credentials that
    /// don't match. Returns false when the sender reports a failure or gives an answer that
    /// contains neither marker.
    /// </summary>
    private static async Task<bool> ProcessSIAAlarm(AlarmTransmission alarmTransmission, WaveCamera waveCamera, WaveData waveData, string cameraId, string[] message) 
	{
        if (waveData.PassWord != alarmTransmission.WavePassword)
        {
            Logger.LogMessage($"[WARNING] Wrong credentials is used in the Wave alarm rule, alarm will not be sent");
            // A password mismatch returns true, so the alarm is dropped rather than retried four
            // times.
            return true;
        }

        DateTime timestamp = DateTime.UtcNow;

        // Disposed when the method returns, which is after the bookmark calls that use it.
        using var waveCommunicator = new WaveEventHandler(alarmTransmission.WaveSystemID, alarmTransmission.WaveUser, alarmTransmission.WavePassword, 10, "nxvms.com");
        var serverInfo = await waveCommunicator.GetSystemInfoAsync();

        Logger.LogMessage("[INFO] Starting SIA transmission");

        if (serverInfo == null)
        {
            Logger.LogMessage("[WARNING] Could not get server information from Wave sync, transmission will be sent without link");
            // An empty SystemInfo lets the code carry on. PrepareAlarmLink then replaces the link
            // if the cloud ID is empty.
            serverInfo = new SystemInfo();
        }
        string cloudID = serverInfo.cloudId;
        cloudID = SpecialCharacters.CleanBrackets(cloudID);

        waveData.CameraID = SpecialCharacters.CleanBrackets(waveCamera.CameraID);
        waveData.CameraName = await waveCommunicator.GetDeviceNameAsync(waveData.CameraID);
        string link = await PrepareAlarmLink(alarmTransmission, waveCommunicator, cloudID, serverInfo.name, waveData, 7);

        // The account is "N" plus the last five characters of the first token, upper-cased; for
        // "ab12345" this gives "N12345". A token shorter than five characters makes Substring
        // throw, which ProcessQueue logs as an error and retries like a failed send.
        string account = "N" + message[0].Substring(message[0].Length - 5).ToUpper(); //This is adapted to siaNextgen standard
        // Traced: account "N12345" and link "L" give "N12345][VL".
        string DatasetMessage = account + "][V" + link;

        // The response is read as text. WARNING is checked before INFO, so a response that
        // contains both counts as failed.
        var response = await siaSender.Sendmessage(alarmTransmission, DatasetMessage, waveData.CameraName);

        if (response.Contains("WARNING"))
        {
            //Create bookmark if action failse
            await CreateWave.Bookmark(message, response, timestamp, waveCommunicator, cameraId, alarmTransmission, waveData.SendRetries);
            Logger.LogMessage($"[WARNING] Alarm transmission failed");
            
            return false;
        }
        if(response.Contains("INFO")) 
        {
            await CreateWave.Bookmark(message, response, timestamp, waveCommunicator, cameraId, alarmTransmission, waveData.SendRetries);
            Logger.LogMessage($"[INFO] Alarm transmission sent successfully to SIA account {alarmTransmission.AccountName}");
            return true;
        }

        return false;
    }

    /// <summary>
    /// Follows the same rules as ProcessSIAAlarm: a credential mismatch returns true, a WARNING
    /// response returns false, an INFO response returns true and any other response returns false.
    /// </summary>
    private static async Task<bool> ProcessWebhookAlarm(AlarmTransmission alarmTransmission, WaveCamera waveCamera, WaveData waveData, string cameraId, string[] message)
    {
        if (waveData.PassWord != alarmTransmission.WavePassword)
        {
            Logger.LogMessage($"[WARNING] Wrong credentials is used in the Wave alarm rule, alarm will not be sent");
            return true;
        }

        Logger.LogMessage("[INFO] Starting webhook transmission");

        DateTime timestamp = DateTime.UtcNow;

        using var waveCommunicator = new WaveEventHandler(alarmTransmission.WaveSystemID, alarmTransmission.WaveUser, alarmTransmission.WavePassword, 10, "nxvms.com");
        var serverInfo = await waveCommunicator.GetSystemInfoAsync();
        if (serverInfo == null)
        {
            Logger.LogMessage("[WARNING] Could not get server information from Wave sync, transmission will be sent without link");
            serverInfo = new SystemInfo();
        }
        // A null cloud ID becomes empty here, and PrepareAlarmLink then reports the link as not
        // available.
        string cloudID = serverInfo.cloudId != null ? SpecialCharacters.CleanBrackets(serverInfo.cloudId) : string.Empty;

        waveData.CameraID = SpecialCharacters.CleanBrackets(waveCamera.CameraID);
        //This is a temporary fix, There may be an issue that GetDeviceNameAsync and GetDeviceLogicIDAsync will execute before devices are set, causing a delay between calls. This will lead to a small delay of each transmission
        await waveCommunicator.GetDevicesAsync("",false,"");
        waveData.CameraName = await waveCommunicator.GetDeviceNameAsync(waveData.CameraID);
        // The logical ID is only used by the $logicalID placeholder of a URL template.
        string logicalID = await waveCommunicator.GetDeviceLogicIDAsync(waveData.CameraID);
        string link = await PrepareAlarmLink(alarmTransmission, waveCommunicator, cloudID, serverInfo.name, waveData, 7);
        // The URL depends on waveData.Type. If that type matches neither branch in PrepareURL, an
        // empty URL is passed to WebHookAlarm.Send.
        string url = await PrepareURL(waveData, link, alarmTransmission, logicalID);

        string res = await WebHookAlarm.Send(url);
        if (res.Contains("WARNING"))
        {
            //Create bookmark if action failed
            await CreateWave.Bookmark(message, res, timestamp, waveCommunicator, cameraId, alarmTransmission, waveData.SendRetries);
            Logger.LogMessage($"[WARNING] Alarm transmission failed to send to: {url}");
            return false;
        }
        else if (res.Contains("INFO"))
        {
            await CreateWave.Bookmark(message, res, timestamp, waveCommunicator, cameraId, alarmTransmission, waveData.SendRetries);
            Logger.LogMessage($"[INFO] Alarm transmission sent successfully to webhook account {alarmTransmission.AccountName}");
            return true;
        }
        return false;
    }

    //Funciton to prepare alarm link to be crreated later on.
    private static async Task<string> PrepareAlarmLink(AlarmTransmission alarmTransmission, WaveEventHandler waveCommunicator, string cloudID, string serverName, WaveData waveData, int preAlarm)
	{
        string alarmLink = string.Empty;
        switch (alarmTransmission.LinkType)
        {
            case "Remote camera":
                // The remote link is built from the unique ID returned by TransmitterLink.Create.
                var uniqueID = await Logic.TransmitterLink.Create(alarmTransmission, cloudID, serverName, waveData, preAlarm);
                alarmLink = $"https://stream.example/php_scripts/stream.php?uniqueID={uniqueID}";
                break;
            case "Local camera":
                alarmLink = await waveCommunicator.GetCameraLinkAsync(waveData.CameraID, alarmTransmission.LinkType);
                break;
            case "Temporary user":
                alarmLink = await CreateWave.CreateTemporaryWaveLink(waveCommunicator, alarmTransmission, cloudID, waveData.CameraID);
                break;
            default:
                // An unknown link type returns an empty link at once, skipping both the shortening
                // and the cloud ID check below.
                return alarmLink;
        }
        // Shortening uses the expiration value converted to a string.
        if (alarmTransmission.ShortLink)
            alarmLink = await ShortURL.Create(alarmLink, alarmTransmission.LinkExpiration.ToString());

        // This check runs last, so an empty cloud ID replaces any link, including a shortened one,
        // with a fixed notice.
        if (string.IsNullOrEmpty(cloudID))
        {
            Logger.LogMessage($"[WARNING] No cloudID found, are this system not connected to Wave sync?");
            alarmLink = "link is not available";
        }
        return alarmLink;
    }

    private static async Task<string> PrepareURL(WaveData waveData, string link, AlarmTransmission alarmTransmission, string logicalID)
	{
        string url = string.Empty;
        // This branch builds a fixed URL, with the account number in the path.
        if (waveData.Type == "EvaLinkWebhook")
        {
            // UrlEncode turns spaces into "+". For example "Gate #2" becomes "Gate+%232".
            string encodeURI = System.Web.HttpUtility.UrlEncode(link);
            // The link and the camera name are URL-encoded.
            url = @$"https://talos.evalink.io/api/webhook-integration/incoming/{alarmTransmission.AccountNumber}?header=attachment.url:{encodeURI}&header=attachment.message:{System.Web.HttpUtility.UrlEncode(waveData.CameraName)}";
        }
        if (waveData.Type == "Webhook")
        {
            // PrimaryIP holds a URL template; each $ placeholder is replaced, with link and name
            // escaped so that their &, # or ? can't break the URL.
            url = alarmTransmission.PrimaryIP;
            // The camera ID and the logical ID are inserted without escaping.
            url = url.Replace("$cameraID", waveData.CameraID);
            url = url.Replace("$externalLink", Uri.EscapeDataString(link ?? string.Empty));
            url = url.Replace("$logicalID", logicalID);
            // EscapeDataString encodes spaces as "%20". For example "Gate #2" becomes
            // "Gate%20%232".
            url = url.Replace("$cameraName", Uri.EscapeDataString(waveData.CameraName ?? string.Empty));
        }
        return url;
    }

    //Function is used to processAlarmtypes independently to increment waveData queue correct. 
    private static async Task<(bool success, bool cameraPresent)> ProcessAlarmType(WaveData waveData, WaveCamera waveCamera, AlarmTransmission alarmTransmission, string cameraId, string[] message)
	{
        bool success = false;
		bool cameraPresent = false;

        // CameraID.Contains is a substring test, so a stored ID with braces around the GUID still
        // matches. The non-short-circuit & evaluates all three conditions, so a null CameraID
        // throws.
        if (waveData.Type == "SIA" & waveCamera.CameraID.Contains(cameraId) & alarmTransmission.Type == "SIA")
        {
			cameraPresent = true;
			success = await ProcessSIAAlarm(alarmTransmission, waveCamera, waveData, cameraId, message);
		}
        else if (waveData.Type.Contains("Webhook") & waveCamera.CameraID.Contains(cameraId) & (alarmTransmission.Type == "WebHook" | alarmTransmission.Type == "EvalinkWebhook"))
        {
			cameraPresent = true;
			success = await ProcessWebhookAlarm(alarmTransmission, waveCamera, waveData, cameraId, message);
		}
        return (success, cameraPresent);
    }

    /// <summary>
    /// Counts distinct server IDs that host a configured camera, plus one entry for each system
    /// that could not be read. For example, one unreachable system and one system with cameras on
    /// servers A and B give 3.
    /// </summary>
    private static async Task<int> GetNumberOfWaveServersAsync()
    {
        List<string> serverlist = new List<string>();
        List<string> systemlist = new List<string>();
        
        foreach (var alarmTransmission in allSettings.AlarmTransmission)
        {
            string SystemId = alarmTransmission.WaveSystemID;
            // The server IP is used as the key when there is no system ID.
            if (string.IsNullOrEmpty(SystemId))
                SystemId = alarmTransmission.WaveServerIP;

            // Each system is queried only once, with the credentials of the first transmission
            // that names it. Only that transmission's camera list is matched against its devices.
            if (!systemlist.Contains(SystemId))
            {
                using (var waveCommunicator = new WaveEventHandler(SystemId, alarmTransmission.WaveUser, alarmTransmission.WavePassword, 10, "nxvms.com"))
                {
                    waveCommunicator.OnWaveLogMessage = async (msg) => {
                        Logger.LogMessage(msg);
                        await Task.CompletedTask;
                    };
                    systemlist.Add(SystemId);
                    var deviceList = new List<WaveDevices>();
                    // When the settings are not valid no request is made, and the empty list marks
                    // the system as offline.
                    if (waveCommunicator.isSettingsvalid)
                        deviceList = await waveCommunicator.GetDevicesAsync("", false, "");
                    
                    //Server is offline, cannot get information from its
                    if (deviceList == null || deviceList.Count == 0)
                    {
                        serverlist.Add("offline server");
                        // Jumps to the next transmission. The using block still disposes the
                        // communicator.
                        continue;
                    }

                    foreach (var device in deviceList)
                    {
                        foreach (var waveCamera in alarmTransmission.WaveCameraList)
                        {
                            // Substring match of the configured camera ID within the device ID.
                            if (device.id.Contains(waveCamera.CameraID))
                            {
                                if (!serverlist.Contains(device.belongsToServer)) //Will not be unique enough if serverlist not includes systemId
                                {
                                    serverlist.Add(device.belongsToServer);
                                }
                            }
                        }
                    }
				}
            }
        }
        return serverlist.Count;
    }

    private static async Task UpdateAmountOfWaveServersUsedThread()
    {
        try
        {
            Logger.LogMessage("[DEBUG] Grabbing amount of servers");
            var _count = await GetNumberOfWaveServersAsync();
            countServers = _count;
            Logger.LogMessage($"[DEBUG] Grabbed amount of servers, it is {countServers}");
        }
        catch (Exception)
        {
            Logger.LogMessage($"[DEBUG] Problem to grab amount of servers");
		}
    }

	/// <summary>
	/// Counting amount of WaveServers used this configuration, this is offloaded to Tasks so the program can process all data as fast as possible.
	/// </summary>
	/// <returns></returns>
	public static async Task UpdateAmountOfWaveServersUsed()
    {
        // Fire and forget: the caller continues at once, and countServers changes whenever the
        // count finishes.
        _ = Task.Run(async () => { 
            try
            {    
                await UpdateAmountOfWaveServersUsedThread();
            }
			catch (Exception ex)
			{
				Logger.LogMessage($"[DEBUG] Failed updating server count: {ex}");
			}
		});
	}

    public static async Task<bool> SaveSettings()
    {
        // Starts a recount from the in-memory settings. The recount runs alongside the save and is
        // not awaited.
        await UpdateAmountOfWaveServersUsed();
        return settings.SaveSettings(allSettings);
    }

    public static AllSettings GetAllSettings(bool readFromdisk = false)
    {
        // Every call replaces the shared allSettings with whatever the engine returns. With false,
        // the engine is not asked to read from disk.
        return allSettings = settings.GetAllSettings(readFromdisk);
    }

    public static void SetDebugMode(bool debugMode)
    {
        Logger.SetDebugMode(debugMode);
        Logger.LogMessage($"[INFO] Debug mode {debugMode}");
    }

    public static async Task<List<WaveDevices>> GetWaveDevicesInfo(WaveEventHandler waveCommunicator, string ServerID)
    {
        // Passes true as the second argument, where the server count passes false.
        var devicesList = await waveCommunicator.GetDevicesAsync(ServerID, true, "");

        return devicesList;
    }

    public static async Task<List<SystemInfo>> GetWaveServersInfo(WaveEventHandler waveCommunicator)
    {
        var serverList = await waveCommunicator.GetAllServersInfoAsync();

        // A null answer becomes an empty list, so callers can enumerate the result without a null
        // check.
        return serverList ?? new List<SystemInfo>();
    }

    public static async Task<List<Roles>> GetWaveUserGroups(WaveEventHandler waveCommunicator)
    {
        var userGroups = await waveCommunicator.GetRolesAsync();

        return userGroups ?? new List<Roles>();
    }

    public static async Task<List<Users>> GetWaveUsers(WaveEventHandler waveCommunicator, bool sortByName)
    {
        var users = await waveCommunicator.GetUsersAsync(sortByName);

        return users ?? new List<Users>();
    }

    /// <summary>
    /// Uses the settings of the transmission named by dropdownAccount. Every device matching one of
    /// its cameras is collected, and the server of the first match not on ServerBind is recorded. A
    /// device that matches several cameras is added more than once.
    /// </summary>
    public static async Task<(string dropdownAccount, string oldID, List<string> cameraIDList, List<WaveDevices>)> GetCamerasAndServers(WaveEventHandler waveCommunicator, string dropdownAccount, string ServerBind, List<string> CameraBind)
    {
        var allWaveDevices = await GetWaveDevicesInfo(waveCommunicator, ServerBind);
        var tmpCameraBind = new List<string>();
        var tmpOldID = string.Empty;

        var at = GetAllSettings().AlarmTransmission.FirstOrDefault(at => at.AccountName == dropdownAccount);
        if (at != null)
        {
            foreach (var waveCamera in at.WaveCameraList)
            {
                var matchingDevices = allWaveDevices.Where(device => device.id.Contains(waveCamera.CameraID));
                foreach (var item in matchingDevices)
                {
                    if (item.belongsToServer != ServerBind && string.IsNullOrEmpty(tmpOldID))
                    {
                        tmpOldID = item.belongsToServer;
                    }
                    tmpCameraBind.Add(item.id);
                }
            }
        }
        // The first element is that other server ID, or empty if there is none. The second element
        // is ServerBind, unchanged.
        return (tmpOldID, ServerBind, tmpCameraBind, allWaveDevices);
    }

    public static int GetAmountOfLicenses()
    {
        return settings.GetAmountOfLicenses(allSettings.Setting.LicenseKey);
    }

    public static int GetUsedLicenses()
    {
        return countServers;
    }

    /// <summary>
    /// 0 (string) = licenseInfo
    /// 1 (bool) = btnSaveVisible
    /// 2 (bool) = btnNewVisible
    /// </summary>
    /// <param name="licenseInfo"></param>
    /// <param name="btnSaveVisible"></param>
    /// <param name="btnNewVisible"></param>
    /// <param name="alarmTransmissionList"></param>
    /// <returns></returns>
    public static (string, bool, bool) GetLicenseInfo(string licenseInfo, bool btnSaveVisible, bool btnNewVisible, List<string> alarmTransmissionList)
    {
        // The flags are only changed for a valid licence. Otherwise they come back as they were
        // passed in.
        if (isLicenseValid())
        {
            licenseInfo = $"You are using {GetUsedLicenses()} licenses of {GetAmountOfLicenses()}";

            // Checked in order, and a later match would override an earlier one. Traced: 3 used of
            // 2 hides both buttons; 2 of 2 with entries keeps only Save; 2 of 2 with no entries
            // hides both; 1 of 2 shows both.
            if (GetUsedLicenses() > GetAmountOfLicenses())
            {
                btnSaveVisible = false;
                btnNewVisible = false;
            }
            if (GetUsedLicenses() == GetAmountOfLicenses() & alarmTransmissionList.Count > 0)
            {
                btnSaveVisible = true;
                btnNewVisible = false;
            }
            if (GetUsedLicenses() == GetAmountOfLicenses() & alarmTransmissionList.Count == 0)
            {
                btnSaveVisible = false;
                btnNewVisible = false;
            }
            if (GetUsedLicenses() < GetAmountOfLicenses())
            {
                btnSaveVisible = true;
                btnNewVisible = true;
            }
        }
        else
        {
            licenseInfo = "License is not valid";
        }
        return (licenseInfo, btnSaveVisible, btnNewVisible);
    }

    public static bool isLicenseValid()
    {
        return settings.IsLicenseKeyValid(allSettings.Setting.LicenseKey);
    }

    /// <summary>
    /// Get HWID from Settings
    /// </summary>
    /// <returns></returns>
    public static string GetHWID()
    {
        return settings.GetHWID();
    }

    public static async Task<string> GetData(string url, string data)
    {
        var responseBody = string.Empty;
        try
        {
            using (HttpClient client = new HttpClient())
            {
                // Ten-second timeout for the whole request.
                client.Timeout = new TimeSpan(0,0,10);
                StringContent content = new StringContent(data);
                using var response = await client.PostAsync(url, content);

                // A non-success status throws here and ends in the empty-string result.
                response.EnsureSuccessStatusCode();

                // Read and return the response body as a string
                responseBody = await response.Content.ReadAsStringAsync();
            }
        }
        catch (Exception)
        {
            //Fail silently, string empty is check on in javascript response
        }

        return responseBody;
    }

    public static async Task<bool> CreateRules(string SIAType, List<WaveDevices> selectedWaveDevices,
                                                string waveServer, string waveUserName, string wavePassword,
                                                string accountName, string endpoint)
    {
        return await CreateWave.CreateRules(SIAType, selectedWaveDevices, waveServer, waveUserName, wavePassword, accountName, endpoint);
    }

    public static async Task<bool> CreateOverrideButton(List<WaveDevices> selectedWaveDevices,
                                                       string waveServer, string waveUserName, string wavePassword,
                                                       string accountName, List<string> users)
    {
        return await CreateWave.OverrideButton(selectedWaveDevices, waveServer, waveUserName, wavePassword, accountName, users);
    }

    public static async Task<bool> CreateArmDisarmButton(List<WaveDevices> selectedWaveDevices,
                                                        string waveServer, string waveUserName, string wavePassword,
                                                        string accountName, List<string> users, bool inverted)
    {
        return await CreateWave.ArmDisarmButton(selectedWaveDevices, waveServer, waveUserName, wavePassword, accountName, users, inverted);
    }

    public static async Task<bool> ControlWaveRules(string AccountName, string ControlType)
    {
        return await WaveRules.ControlRules(AccountName, ControlType, allSettings);
    }

    public static async Task<bool> DeleteAccount(string accountName)
    {
        // An empty name returns true without touching or saving the settings.
        if (string.IsNullOrEmpty(accountName))
            return true;

        // SingleOrDefault throws if two transmissions share the name. Otherwise the removal goes
        // into the object that is then held in allSettings, which SaveSettings writes to disk.
        AlarmTransmission FoundAt = GetAllSettings().AlarmTransmission.SingleOrDefault(x => x.AccountName == accountName);
        if (FoundAt != null)
            _ = GetAllSettings().AlarmTransmission.Remove(FoundAt);

        await SaveSettings();
        return true;
    }

    public static async Task<bool> DeleteAlarmTransmission(string AccountName)
    {
        // Removes the matching entry from the in-memory settings only; nothing is saved. Duplicate
        // names make SingleOrDefault throw.
        return GetAllSettings().AlarmTransmission.Remove(GetAllSettings().AlarmTransmission.SingleOrDefault(x => x.AccountName == AccountName));
    }

    /// <summary>
    /// Verify hash value from settings file with newly hashed variable to check if the owner of the hashed value knows the unhashed value, without exposing unhashed value
    /// </summary>
    /// <param name="hashedPassword"></param>
    /// <param name="password"></param>
    /// <returns></returns>
    public static bool VerifyHash(string hashedPassword, string password)
    {
        // The check is done entirely by the settings engine.
        return settings.VerifyHash(hashedPassword, password);
    }
}
