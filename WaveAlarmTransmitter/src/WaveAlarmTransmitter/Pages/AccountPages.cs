/*
 * Three account pages built on AccountSettingsComponent, one for each account Type. Each page
 * names its Type, the receiver path its alarm rules post to, and its own address. Each also moves
 * the extra fields of its Type between the page and an AlarmTransmission. The base's LoadAccount
 * calls ReadFields after filling the shared fields, and BtnSaveClick calls CheckFields before and
 * WriteFields after writing them. The button and icon handlers only forward to the base's rule,
 * button and tooltip helpers.
 */
using Microsoft.AspNetCore.Components;
using static SettingsEngine.Settings;

namespace WaveAlarmTransmitter.Pages
{
    /// <summary>SIA accounts: receiver addresses, SIA account number, key and port, polling (TX), inverted buttons.</summary>
    public class SiaSettingsComponent : AccountSettingsComponent
    {
        /// <summary>
        /// The base selects the accounts whose Type equals this string and stamps it on new
        /// accounts at Save.
        /// </summary>
        protected override string AccountType => "SIA";
        protected override string ReceiverPath => "api/sia";
        protected override string PagePath => "/sia-settings";

        /// <summary>
        /// The receiver addresses, key and port stay as text while being edited. They are stored in
        /// the account's PrimaryIP, SecondaryIP, EncryptionKey and Port.
        /// </summary>
        protected string txbPrimaryIPValue = string.Empty;
        protected string txbSecondaryIPValue = string.Empty;
        protected string txbEncryptionValue = string.Empty;
        protected string txbPortValue = string.Empty;
        protected bool alternativeTXPolling;
        protected bool InvertedButton;
        protected bool txbPrimaryIPReadonly;
        protected bool txbSecondaryIPReadonly;
        protected bool txbEncryptionReadonly;
        protected bool txbPortReadonly;

        protected override void ReadFields(AlarmTransmission account)
        {
            txbPrimaryIPValue = account.PrimaryIP;
            txbSecondaryIPValue = account.SecondaryIP;
            txbEncryptionValue = account.EncryptionKey;
            // A stored port of 0 shows as an empty box, which CheckFields refuses, so such an
            // account can't be saved until a port is typed in.
            txbPortValue = account.Port == 0 ? string.Empty : account.Port.ToString();
            alternativeTXPolling = account.AlternativePolling;
        }

        protected override string CheckFields()
        {
            // Null means the fields pass: "8080" passes, while "0", "65536", "" or "abc" return
            // the refusal that Save shows in a notification.
            return int.TryParse(txbPortValue, out var port) && port > 0 && port < 65536 ? null : "The SIA port must be a number from 1 to 65535";
        }

        protected override void WriteFields(AlarmTransmission account)
        {
            // Trim strips stray spaces, and a null box is stored as an empty string.
            account.PrimaryIP = txbPrimaryIPValue?.Trim() ?? string.Empty;
            account.SecondaryIP = txbSecondaryIPValue?.Trim() ?? string.Empty;
            account.EncryptionKey = txbEncryptionValue?.Trim() ?? string.Empty;
            // Parse can't fail here, because BtnSaveClick reaches WriteFields only after
            // CheckFields has accepted the same text.
            account.Port = int.Parse(txbPortValue);
            account.AlternativePolling = alternativeTXPolling;
        }

        protected void Checkbox1Change(bool value) => alternativeTXPolling = value;
        /// <summary>
        /// The inverted choice is not stored on the account; it only tells the next arm/disarm
        /// button creation to invert.
        /// </summary>
        protected void InvertedButtonChange(bool value) => InvertedButton = value;
        protected async Task Button5Click() => await CreateAlarmRules();
        protected async Task Button6Click() => await CreateTechnicalRules();
        protected async Task Button7Click() => await CreateArmDisarmButtons(InvertedButton);
        protected async Task Button0Click() => await CreateOverrideButton();

        protected void Icon1MouseEnter(ElementReference args) => Tooltip(args, "The account's name; its Wave rules and buttons are named after it.");
        protected void Icon4MouseEnter(ElementReference args) => Tooltip(args, "The account number at the alarm receiving centre (3 to 16 hex digits).");
        protected void Icon0MouseEnter(ElementReference args) => Tooltip(args, "The receiver's AES key, 32, 48 or 64 hex digits; empty sends unencrypted.");
        /// <summary>
        /// Shares the base's tooltip for the Wave user.
        /// </summary>
        protected void Icon7MouseEnter(ElementReference args) => Icon3MouseEnter(args);
    }

    /// <summary>Webhook accounts: the webhook URL template and the poll URL.</summary>
    public class WebhookSettingsComponent : AccountSettingsComponent
    {
        /// <summary>
        /// Any Type other than EvalinkWebhook makes WebhookPolling.StartPolling post to the
        /// account's SecondaryIP, which is why the poll URL is kept there.
        /// </summary>
        protected override string AccountType => "WebHook";
        protected override string ReceiverPath => "api/webhook";
        protected override string PagePath => "/webhook-settings";

        protected string txbWebhookValue = string.Empty;
        protected string txbWebhookPollingValue = string.Empty;

        protected override void ReadFields(AlarmTransmission account)
        {
            // The alarm URL template is kept in PrimaryIP and the poll URL in SecondaryIP, which
            // is posted every Pollingtime minutes.
            txbWebhookValue = account.PrimaryIP;
            txbWebhookPollingValue = account.SecondaryIP;
        }

        protected override void WriteFields(AlarmTransmission account)
        {
            account.PrimaryIP = txbWebhookValue?.Trim() ?? string.Empty;
            account.SecondaryIP = txbWebhookPollingValue?.Trim() ?? string.Empty;
        }

        protected async Task Button0Click() => await CreateAlarmRules();
        protected async Task Button1Click() => await CreateTechnicalRules();
        /// <summary>
        /// Webhook pages always create the arm/disarm buttons uninverted.
        /// </summary>
        protected async Task Button2Click() => await CreateArmDisarmButtons(false);
        protected async Task Button5Click() => await CreateOverrideButton();

        protected void Icon0MouseEnter(ElementReference args) => Tooltip(args, "The account's name; its Wave rules and buttons are named after it.");
        protected void Icon1MouseEnter(ElementReference args) => Tooltip(args, "The URL an alarm is posted to; $cameraID, $externalLink, $logicalID and $cameraName are filled in.");
        protected void Icon4MouseEnter(ElementReference args) => Tooltip(args, "The URL posted to every polling time, to show the link is alive.");
    }

    /// <summary>Evalink accounts: the Evalink webhook code; the Wave system is named directly.</summary>
    public class EvalinkSettingsComponent : AccountSettingsComponent
    {
        /// <summary>
        /// With this Type, WebhookPolling posts to an Evalink URL built from the account number
        /// instead of to a stored poll URL.
        /// </summary>
        protected override string AccountType => "EvalinkWebhook";
        protected override string ReceiverPath => "api/evalink";
        protected override string PagePath => "/evalink-settings";

        /// <summary>The System name box: a local server's host or a cloud system id.</summary>
        protected string waveServerName
        {
            // The page binds this name while the base reads and writes SystemBind, so both always
            // hold one value.
            get => SystemBind;
            set => SystemBind = value;
        }

        /// <summary>
        /// These accounts keep nothing beyond the shared fields, because WebhookPolling builds the
        /// Evalink URL from the account number. So both directions do nothing.
        /// </summary>
        protected override void ReadFields(AlarmTransmission account)
        {
        }

        protected override void WriteFields(AlarmTransmission account)
        {
        }

        /// <summary>
        /// Picking another entry reconnects, which reloads the servers, cameras, users and groups.
        /// </summary>
        protected async Task DropdownWaveCamerasChange(object args) => await Reconnect();
        protected async Task Button0Click() => await CreateAlarmRules();
        protected async Task Button1Click() => await CreateTechnicalRules();
        protected async Task Button2Click() => await CreateArmDisarmButtons(false);

        protected void Icon0MouseEnter(ElementReference args) => Tooltip(args, "The account's name; its Wave rules are named after it.");
        protected void Icon1MouseEnter(ElementReference args) => Tooltip(args, "The code of the Evalink webhook integration that alarms are posted to.");
    }
}
