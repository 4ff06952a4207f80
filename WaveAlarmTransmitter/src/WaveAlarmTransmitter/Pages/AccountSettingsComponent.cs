/*
 * Holds the state and logic that the account pages share. It loads the accounts of the page's Type
 * from MainService's settings, copies the chosen account into bound fields, and writes them back
 * on Save. LoadAccount fills the shared fields and calls the page's ReadFields, then
 * Dropdown3Change, which sets the Local/Cloud rows and calls Reconnect to fetch servers, cameras,
 * users and groups from the Wave system. Save checks the name and the page's CheckFields, writes
 * the shared fields and then WriteFields, saves and goes to /saving. The rule and button actions
 * act on the chosen cameras that Reconnect loaded, and report through notifications.
 */
using Microsoft.AspNetCore.Components;
using Radzen;
using Wave_API_Communicator.Models;
using Wave_API_Communicator.Models.CloudSystem;
using WaveAlarmTransmitter.Logic;
using WaveAlarmTransmitter.Services;
using WaveCommunicator;
using static SettingsEngine.Settings;

namespace WaveAlarmTransmitter.Pages
{
    /// <summary>
    /// What the SIA, Webhook and Evalink account pages share: the accounts of the page's Type, the
    /// account's Wave connection, cameras and users, the rules and buttons made on its Wave system,
    /// the schedules, and Save (through /saving, so that polling restarts).
    /// </summary>
    public abstract class AccountSettingsComponent : ComponentBase
    {
        [Inject] protected NavigationManager NavigationManager { get; set; }
        [Inject] protected NotificationService NotificationService { get; set; }
        [Inject] protected TooltipService TooltipService { get; set; }

        /// <summary>The Type of the page's accounts: "SIA", "WebHook" or "EvalinkWebhook".</summary>
        protected abstract string AccountType { get; }
        /// <summary>Where the page's alarm rules post, below this app's address, e.g. "api/sia".</summary>
        protected abstract string ReceiverPath { get; }
        /// <summary>The page's own address, e.g. "/sia-settings".</summary>
        protected abstract string PagePath { get; }

        /// <summary>
        /// Names of the accounts of this page's Type, shown in the account dropdown and passed to
        /// the licence check.
        /// </summary>
        protected List<string> alarmTransmissionList = new();
        protected string dropdownAccount;
        /// <summary>
        /// True while the fields describe an account that Save has to add rather than update.
        /// </summary>
        protected bool isNewAccount;
        protected bool btnNewVisible = true;
        protected bool btnSaveVisible = true;
        protected bool btnCancelVisible = true;
        protected string licenseinfo = string.Empty;
        protected bool txbAccountNumberReadonly;
        protected bool numericPollingTimeReadonly;

        protected string txbAccountNameValue = string.Empty;
        protected string txbAccountNumberValue = string.Empty;
        protected List<string> dropdownLinkType = new();
        protected string dropdownLinkTypeValue;
        protected bool checkboxShortLink;
        protected string dropdownLinkUserGroup;
        protected int numericPollingTimeValue;
        /// <summary>
        /// Hours that alarm links stay valid; LoadAccount never sets it below 1.
        /// </summary>
        protected int linkExpiration = 1;

        protected List<string> dropdownConnectionType = new() { "Local", "Cloud" };
        protected string waveConnectionType = "Local";
        /// <summary>
        /// Inline styles that show one connection row and hide the other; the defaults fit the
        /// Local default.
        /// </summary>
        protected string rowLocalConnectionStyle = string.Empty;
        protected string rowCloudConnectionStyle = "display: none";
        /// <summary>The host of a local server or the id of a cloud system.</summary>
        protected string SystemBind = string.Empty;
        protected string waveUserName = string.Empty;
        protected string wavePassword = string.Empty;
        protected string waveConnectionStatus = string.Empty;
        protected List<CloudServer> CloudSystems = new();
        protected List<SystemInfo> ServersInfo = new();
        /// <summary>
        /// Id of the chosen Wave server; Reconnect may replace it with the one the connection test
        /// or the account's cameras point to.
        /// </summary>
        protected string ServerBind;
        protected List<WaveDevices> Cameras = new();
        /// <summary>
        /// Ids of the chosen cameras; Save stores them, and SelectedCameras intersects them with
        /// the loaded Cameras.
        /// </summary>
        protected List<string> CameraBind = new();
        protected List<Users> Users = new();
        /// <summary>
        /// Chosen Wave users for the arm/disarm and override buttons; every LoadAccount starts it
        /// empty, and Save does not store it.
        /// </summary>
        protected List<string> UserBind = new();
        protected List<Roles> UserGroups = new();

        /// <summary>
        /// Arm and disarm schedules, copied from and back to the account unchanged.
        /// </summary>
        protected DateTime WeekdayDisarmTime;
        protected DateTime WeekdayArmTime;
        protected bool weekdaysDisarm;
        protected DateTime WeekendDisarmTime;
        protected DateTime WeekendArmTime;
        protected bool weekendsDisarm;
        /// <summary>
        /// The date picked in the calendar, which Button3Click adds as an extra weekend day.
        /// </summary>
        protected DateTime WeekendOverrideDay = DateTime.Today;
        protected List<string> weekendOverrideDays = new();
        protected string WeekendOverrideDayTimeSelected;

        protected override async Task OnInitializedAsync()
        {
            // Each page lists only the accounts of its own Type.
            alarmTransmissionList = Accounts().Select(at => at.AccountName).ToList();
            (licenseinfo, btnSaveVisible, btnNewVisible) = MainService.GetLicenseInfo(licenseinfo, btnSaveVisible, btnNewVisible, alarmTransmissionList);
            // With no accounts, LoadAccount is skipped, so the fields keep their defaults and no
            // connection is tried.
            dropdownAccount = alarmTransmissionList.FirstOrDefault();
            if (dropdownAccount != null)
            {
                await LoadAccount();
            }
        }

        /// <summary>
        /// Filters the current settings on every call, so later reads see reloads and additions
        /// made through MainService.
        /// </summary>
        private IEnumerable<AlarmTransmission> Accounts() => MainService.GetAllSettings().AlarmTransmission.Where(at => at.Type == AccountType);

        /// <summary>The page's own fields from the account, and back.</summary>
        protected abstract void ReadFields(AlarmTransmission account);
        /// <summary>
        /// Called by BtnSaveClick after the shared fields are written and only once CheckFields has
        /// returned null.
        /// </summary>
        protected abstract void WriteFields(AlarmTransmission account);

        /// <summary>A refusal of the page's own fields, or null.</summary>
        protected virtual string CheckFields() => null;

        protected async Task DropdownAccountChange(object args)
        {
            await LoadAccount();
        }

        protected async Task LoadAccount()
        {
            // A null or unknown name finds nothing, which is how New and an empty list lead to a
            // blank account.
            var account = Accounts().FirstOrDefault(at => at.AccountName == dropdownAccount);
            // Without an account the fields make a new one.
            isNewAccount = account == null;
            // An existing account's number can't be edited; a new one's can.
            txbAccountNumberReadonly = account != null;
            // Blank account defaults fill the fields for a new account.
            account ??= new AlarmTransmission();
            txbAccountNameValue = account.AccountName;
            txbAccountNumberValue = account.AccountNumber;
            dropdownLinkTypeValue = account.LinkType;
            checkboxShortLink = account.ShortLink;
            dropdownLinkUserGroup = account.UserGroup;
            numericPollingTimeValue = account.Pollingtime;
            // Example: a stored expiration of 0 shows as 1 hour.
            linkExpiration = Math.Max(1, account.LinkExpiration);
            // Accounts saved without a connection type open as Local.
            waveConnectionType = string.IsNullOrEmpty(account.WaveConnectionType) ? "Local" : account.WaveConnectionType;
            SystemBind = account.WaveSystemID;
            ServerBind = account.WaveServerID;
            waveUserName = account.WaveUser;
            wavePassword = account.WavePassword;
            // Only the ids are kept; Save looks the names up again from the loaded Cameras.
            CameraBind = account.WaveCameraList.Select(c => c.CameraID).ToList();
            UserBind = new List<string>();
            WeekdayDisarmTime = account.WeekdayDisarmTime;
            WeekdayArmTime = account.WeekdayArmTime;
            weekdaysDisarm = account.WeekdayDisarm;
            WeekendDisarmTime = account.WeekendDisarmTime;
            WeekendArmTime = account.WeekendArmTime;
            weekendsDisarm = account.WeekendDisarm;
            // Copies the days so that adding or removing them on the page leaves the stored
            // account unchanged until Save.
            weekendOverrideDays = new List<string>(account.WeekendDays);
            ReadFields(account);
            // Runs last so that the rows and the connection use the values just loaded.
            await Dropdown3Change(waveConnectionType);
        }

        /// <summary>
        /// The handler that is returned is disposed by each caller through using.
        /// </summary>
        protected WaveEventHandler Connect() => CreateWave.Connect(SystemBind, waveUserName, wavePassword);

        /// <summary>
        /// Connects to the Wave system and fills the servers, the cameras (the account's own
        /// selected), users, user groups, link types and the status.
        /// </summary>
        protected async Task Reconnect()
        {
            // Clears the lists first, so a failed or skipped connection shows no data from the
            // previous account.
            ServersInfo = new();
            Cameras = new();
            Users = new();
            UserGroups = new();
            // The system and user must contain more than spaces, while the password only has to be
            // non-empty.
            if (string.IsNullOrWhiteSpace(SystemBind) || string.IsNullOrWhiteSpace(waveUserName) || string.IsNullOrEmpty(wavePassword))
            {
                waveConnectionStatus = "Enter the Wave system, user and password";
                return;
            }
            waveConnectionStatus = "Connecting...";
            // Renders "Connecting..." before the awaited test, which can take a while.
            StateHasChanged();
            using var wave = Connect();
            // Passes the current server choice, or an empty string when none is chosen, to the
            // connection test.
            var result = await WaveConnectionTest.TestWaveConnectionAsync(wave, ServerBind ?? string.Empty, false);
            waveConnectionStatus = result.WaveConnectionStatus;
            ServersInfo = result.ServerInfo ?? new();
            ServerBind = result.ServerBind;
            // A test that returns no link types keeps the ones already listed.
            dropdownLinkType = result.DropdownLinkType ?? dropdownLinkType;
            UserGroups = result.UserGroups ?? new();
            Users = result.Users ?? new();
            if (!string.IsNullOrEmpty(ServerBind))
            {
                // Returns another server that holds the account's cameras, the server, the
                // account's chosen cameras and the devices on ServerBind.
                var (otherServer, server, selected, devices) = await MainService.GetCamerasAndServers(wave, dropdownAccount, ServerBind, CameraBind);
                // Example: if none of the account's cameras is on the first server but they are on
                // a second one, the second is loaded instead.
                if (selected.Count == 0 && !string.IsNullOrEmpty(otherServer))
                {
                    // The account's cameras are on another server: show that one.
                    ServerBind = otherServer;
                    (_, server, selected, devices) = await MainService.GetCamerasAndServers(wave, dropdownAccount, ServerBind, CameraBind);
                }
                Cameras = devices;
                // A new account keeps only the picks that exist on this server; an existing
                // account takes its selection from the server lookup.
                CameraBind = isNewAccount ? CameraBind.Where(id => devices.Any(d => d.id == id)).ToList() : selected;
            }
        }

        /// <summary>Connection type: Local shows the Host row, Cloud the System row and the cloud systems.</summary>
        protected async Task Dropdown3Change(object args)
        {
            // Reads the bound field rather than args, which the binding has already copied into
            // it.
            var cloud = waveConnectionType == "Cloud";
            rowLocalConnectionStyle = cloud ? "display: none" : string.Empty;
            rowCloudConnectionStyle = cloud ? string.Empty : "display: none";
            // Cloud systems are listed only when a user and password are known.
            if (cloud && !string.IsNullOrWhiteSpace(waveUserName) && !string.IsNullOrEmpty(wavePassword))
            {
                // Any cloud system id puts the handler in cloud mode, whose sign-in lists the account's systems.
                using var cloudAccount = CreateWave.Connect(Guid.NewGuid().ToString(), waveUserName, wavePassword);
                // A null answer leaves an empty list rather than null.
                CloudSystems = await cloudAccount.GetCloudSystemsAsync(true) ?? new();
            }
            // Always reconnects, in both modes, so that servers and cameras follow the new values.
            await Reconnect();
        }

        // Host, user or password changed, a system or a server chosen: connect again. The pages
        // name these handlers differently.
        protected async Task Textbox1Change(string value) => await Reconnect();
        /// <summary>
        /// Several names lead to the same actions so that each page's markup can bind its own
        /// handler name.
        /// </summary>
        protected async Task TxbWaveServerChange(string value) => await Reconnect();
        /// <summary>
        /// User or password changes also refresh the cloud systems, so they go through
        /// Dropdown3Change rather than straight to Reconnect.
        /// </summary>
        protected async Task Textbox2Change(string value) => await Dropdown3Change(waveConnectionType);
        protected async Task TxbWaveUserChange(string value) => await Dropdown3Change(waveConnectionType);
        protected async Task Password0Change(string value) => await Dropdown3Change(waveConnectionType);
        protected async Task TxbWavePasswordChange(string value) => await Dropdown3Change(waveConnectionType);
        protected async Task Dropdown4Change(object args) => await Reconnect();
        protected async Task DropdownWaveServersChange(object args) => await Reconnect();
        /// <summary>
        /// These changes need no reload; the binding already holds the new value.
        /// </summary>
        protected void Dropdown1Change(object args) { }
        protected void Dropdown2Change(object args) { }
        protected void Dropdown5Change(object args) { }
        protected void Checkbox0Change(bool value) => checkboxShortLink = value;

        /// <summary>New: empty fields, the account name editable.</summary>
        protected async Task BtnCreateNewAccountClick()
        {
            // A null name makes LoadAccount find nothing and open a blank new account.
            dropdownAccount = null;
            await LoadAccount();
        }

        protected async Task BtnDeleteAccountClick()
        {
            // Nothing is deleted when no account is chosen.
            if (string.IsNullOrEmpty(dropdownAccount))
            {
                return;
            }
            await MainService.DeleteAccount(dropdownAccount);
            // Goes through /saving, which returns to this page afterwards.
            NavigationManager.NavigateTo("/saving?returnUrl=" + PagePath);
        }

        /// <summary>Drops unsaved edits: the settings and the account as they are on disk.</summary>
        protected async Task BtnCancelClick()
        {
            // Reloads the settings from disk, dropping unsaved changes to any account.
            MainService.GetAllSettings(true);
            alarmTransmissionList = Accounts().Select(at => at.AccountName).ToList();
            // If the shown account no longer exists on disk, the first remaining one is shown, or
            // a blank one when none remain.
            if (!alarmTransmissionList.Contains(dropdownAccount))
            {
                dropdownAccount = alarmTransmissionList.FirstOrDefault();
            }
            await LoadAccount();
        }

        protected async Task BtnSaveClick()
        {
            var name = txbAccountNameValue?.Trim() ?? string.Empty;
            // Checks run in order: an empty name, then a taken name for new accounts, then the
            // page's own fields; the first refusal found is shown.
            var refusal = string.IsNullOrEmpty(name) ? "The account needs a name"
                : isNewAccount && MainService.GetAllSettings().AlarmTransmission.Any(at => at.AccountName == name) ? $"An account named {name} exists already"
                : CheckFields();
            if (refusal != null)
            {
                NotificationService.Notify(NotificationSeverity.Error, "Not saved", refusal);
                return;
            }
            // An existing account is looked up by its old name, so a new name in the name box
            // renames it.
            var account = isNewAccount ? new AlarmTransmission { Type = AccountType } : Accounts().First(at => at.AccountName == dropdownAccount);
            account.AccountName = name;
            account.AccountNumber = txbAccountNumberValue ?? string.Empty;
            account.LinkType = dropdownLinkTypeValue ?? string.Empty;
            account.ShortLink = checkboxShortLink;
            account.UserGroup = dropdownLinkUserGroup ?? string.Empty;
            account.Pollingtime = numericPollingTimeValue;
            account.LinkExpiration = linkExpiration;
            account.WaveConnectionType = waveConnectionType;
            account.WaveSystemID = SystemBind ?? string.Empty;
            // WaveServerIP holds the host only for Local connections; for Cloud it is emptied.
            account.WaveServerIP = waveConnectionType == "Local" ? account.WaveSystemID : string.Empty;
            account.WaveServerID = ServerBind ?? string.Empty;
            account.WaveUser = waveUserName ?? string.Empty;
            account.WavePassword = wavePassword ?? string.Empty;
            // A camera that isn't in the loaded list is stored with an empty name.
            account.WaveCameraList = CameraBind.Select(id => new WaveCamera { CameraID = id, CameraName = Cameras.FirstOrDefault(c => c.id == id)?.name ?? string.Empty }).ToList();
            account.WeekdayDisarmTime = WeekdayDisarmTime;
            account.WeekdayArmTime = WeekdayArmTime;
            account.WeekdayDisarm = weekdaysDisarm;
            account.WeekendDisarmTime = WeekendDisarmTime;
            account.WeekendArmTime = WeekendArmTime;
            account.WeekendDisarm = weekendsDisarm;
            // Stores a copy, so the page's later edits don't reach the settings before the next
            // Save.
            account.WeekendDays = new List<string>(weekendOverrideDays);
            // Runs after the shared fields and can overwrite any of them.
            WriteFields(account);
            if (isNewAccount)
            {
                // Only new accounts are added; existing ones were edited in the list that
                // Accounts() read from.
                MainService.allSettings.AlarmTransmission.Add(account);
            }
            // Settings are saved before navigating, so /saving runs with the new values.
            await MainService.SaveSettings();
            NavigationManager.NavigateTo("/saving?returnUrl=" + PagePath);
        }

        /// <summary>
        /// Empty until Reconnect has loaded the cameras, even when CameraBind holds ids.
        /// </summary>
        private List<WaveDevices> SelectedCameras() => Cameras.Where(c => CameraBind.Contains(c.id)).ToList();

        private string ReceiverUrl() => NavigationManager.BaseUri + ReceiverPath;

        /// <summary>
        /// One notification for each action: success when created is true, otherwise an error that
        /// points to the log.
        /// </summary>
        private void Report(bool created, string what)
        {
            NotificationService.Notify(created ? NotificationSeverity.Success : NotificationSeverity.Error, what, created ? "Created on the Wave system" : "Not created, see the log");
        }

        protected async Task CreateAlarmRules()
        {
            // Alarm and technical rules differ only in the code passed first; both post to this
            // page's receiver URL.
            Report(await MainService.CreateRules(CreateWave.AlarmCode, SelectedCameras(), SystemBind, waveUserName, wavePassword, txbAccountNameValue, ReceiverUrl()), "Alarm rules");
        }

        protected async Task CreateTechnicalRules()
        {
            Report(await MainService.CreateRules(CreateWave.TechnicalCode, SelectedCameras(), SystemBind, waveUserName, wavePassword, txbAccountNameValue, ReceiverUrl()), "Technical alarm rules");
        }

        protected async Task CreateArmDisarmButtons(bool inverted)
        {
            // The rules and buttons are named after the account name as it stands in the box,
            // which may not be saved yet.
            Report(await MainService.CreateArmDisarmButton(SelectedCameras(), SystemBind, waveUserName, wavePassword, txbAccountNameValue, UserBind, inverted), "Arm/disarm buttons");
        }

        protected async Task CreateOverrideButton()
        {
            // Applies to the same chosen cameras and users as the arm/disarm buttons.
            Report(await MainService.CreateOverrideButton(SelectedCameras(), SystemBind, waveUserName, wavePassword, txbAccountNameValue, UserBind), "Override button");
        }

        // The list box shows a changed list only as a new one.

        /// <summary>Add date: an extra weekend day, as ArmDisarmService compares it.</summary>
        protected void Button3Click()
        {
            // The date is stored as a short date string of the current culture, and Distinct stops
            // the same day being added twice.
            weekendOverrideDays = weekendOverrideDays.Append(WeekendOverrideDay.ToShortDateString()).Distinct().ToList();
        }

        /// <summary>Remove date: the selected extra weekend day.</summary>
        protected void Button4Click()
        {
            // Removes every entry equal to the selection and clears it; nothing is removed when no
            // day is selected.
            weekendOverrideDays = weekendOverrideDays.Where(day => day != WeekendOverrideDayTimeSelected).ToList();
            WeekendOverrideDayTimeSelected = null;
        }

        protected void Tooltip(ElementReference element, string text)
        {
            // The tooltip closes after 6000 ms, that is 6 seconds.
            TooltipService.Open(element, text, new TooltipOptions { Duration = 6000 });
        }

        /// <summary>
        /// The text depends on the licence check done at start.
        /// </summary>
        protected void BtnCreateNewAccountMouseEnter(ElementReference args) => Tooltip(args, btnNewVisible ? "A new account of this page's type" : "No free licence for a new account");
        protected void Icon2MouseEnter(ElementReference args) => Tooltip(args, "Minutes between the supervision messages to the receiver; 0 sends none.");
        protected void Icon3MouseEnter(ElementReference args) => Tooltip(args, "The Wave user that the rules sign in with; its password must match the rules'.");
        protected void Icon5MouseEnter(ElementReference args) => Tooltip(args, "The Wave user group of the temporary users that alarm links sign in as.");
        protected void Icon6MouseEnter(ElementReference args) => Tooltip(args, "Hours an alarm link and its temporary user stay valid.");
    }
}
