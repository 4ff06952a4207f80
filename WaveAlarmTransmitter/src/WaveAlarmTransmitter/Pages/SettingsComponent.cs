using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Radzen;
using Wave_Alarm_Transmitter;
using WaveAlarmTransmitter.Services;

namespace WaveAlarmTransmitter.Pages
{
    /// <summary>The web login's password, the web port, the hardware ID and the licence.</summary>
    public class SettingsComponent : ComponentBase
    {
        [Inject] protected IJSRuntime JSRuntime { get; set; }
        [Inject] protected TooltipService TooltipService { get; set; }

        protected string txbWebPasswordText = string.Empty;
        protected string txbWebPortText = string.Empty;
        protected string txbHardWareIDText = string.Empty;
        protected string txbLicenseText = string.Empty;
        protected string upgradeStatus = string.Empty;
        protected string licenseCountInfo = string.Empty;
        protected string saveStatus = string.Empty;

        protected override void OnInitialized()
        {
            var setting = MainService.allSettings.Setting;
            txbWebPasswordText = setting.LoginPassword;
            txbWebPortText = setting.WebPort.ToString();
            txbHardWareIDText = MainService.GetHWID();
            txbLicenseText = setting.LicenseKey;
            // The licence count for the stored key shows as the page opens.
            Textbox6Change(txbLicenseText);
        }

        /// <summary>Upgrade: stores the password as its hash.</summary>
        protected async Task Button0Click()
        {
            if (string.IsNullOrEmpty(txbWebPasswordText))
            {
                upgradeStatus = "Enter a password first";
                return;
            }
            // An already hashed value is kept as it is, so pressing Upgrade twice does not hash
            // the hash.
            if (!txbWebPasswordText.StartsWith("PBKDF2$"))
            {
                txbWebPasswordText = MainService.settings.CreateHash(txbWebPasswordText);
            }
            // Upgrade saves at once, without the port and licence boxes being applied.
            MainService.allSettings.Setting.LoginPassword = txbWebPasswordText;
            upgradeStatus = await MainService.SaveSettings() ? "The password is stored as a hash" : "The password could not be stored";
        }

        protected async Task BtnCopyHardwareIdClick()
        {
            await JSRuntime.InvokeVoidAsync("navigator.clipboard.writeText", txbHardWareIDText);
        }

        protected void Textbox6Change(string value)
        {
            var licenses = MainService.settings.GetAmountOfLicenses(value);
            licenseCountInfo = licenses > 0 ? $"The licence is valid for {licenses} Wave servers" : "The licence is not valid";
        }

        protected async Task BtnActivateOnlineClick()
        {
            licenseCountInfo = "Activating...";
            var answer = await MainService.ActivateLicenseOnline(txbHardWareIDText, txbLicenseText, Startup.applicationName);
            // A success without a key leaves the key box unchanged and shows the server's message.
            if (answer.Success && !string.IsNullOrEmpty(answer.LicenseKey))
            {
                // The activated key is only put in the box. It is stored when Save is pressed.
                txbLicenseText = answer.LicenseKey;
                Textbox6Change(txbLicenseText);
            }
            else
            {
                licenseCountInfo = answer.Message;
            }
        }

        protected async Task BtnSaveSettingsClick()
        {
            // Nothing is saved unless the port is from 1 to 65535.
            if (!int.TryParse(txbWebPortText, out var port) || port < 1 || port > 65535)
            {
                saveStatus = "The web port must be a number from 1 to 65535";
                return;
            }
            var setting = MainService.allSettings.Setting;
            // This is compared before assigning, to tell whether a restart is needed.
            var portChanged = setting.WebPort != port;
            // The password box is stored as typed, so a plain password stays plain until Upgrade.
            setting.LoginPassword = txbWebPasswordText;
            setting.WebPort = port;
            setting.LicenseKey = txbLicenseText;
            saveStatus = !await MainService.SaveSettings() ? "The settings could not be saved"
                : portChanged ? "Saved, the new web port is used after a restart" : "Saved";
        }

        private void Tooltip(ElementReference element, string text)
        {
            TooltipService.Open(element, text, new TooltipOptions { Duration = 6000 });
        }

        protected void Icon3MouseEnter(ElementReference args) => Tooltip(args, "The password of the user admin. Upgrade stores it as a hash instead of plain text.");

        protected void Icon5MouseEnter(ElementReference args) => Tooltip(args, "The port of this web interface, which the Wave rules post their alarms to.");

        protected void Icon6MouseEnter(ElementReference args) => Tooltip(args, "This machine's hardware ID, which a licence is issued for.");

        protected void Icon7MouseEnter(ElementReference args) => Tooltip(args, "The licence key: it sets how many Wave servers may send alarms.");
    }
}
