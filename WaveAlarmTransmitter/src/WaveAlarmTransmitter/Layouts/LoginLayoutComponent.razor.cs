/*
 * Blazor layout code behind a login form. It checks the typed password against the stored login
 * setting, accepts only the username admin, and records the login in the injected LoginState
 * before navigating to a settings page. On initialization it sets a warning in passwordStatus when
 * the stored password is empty or equal to admin.
 */
using Microsoft.AspNetCore.Components;
using Radzen;
using Radzen.Blazor;
using SettingsEngine;
using WaveAlarmTransmitter.Data;
using WaveAlarmTransmitter.Services;

namespace WaveAlarmTransmitter.Layouts
{
    public partial class LoginLayoutComponent : LayoutComponentBase
    {
        protected RadzenBody body0;

        public string passwordStatus { get; set; } = string.Empty;

        /// <summary>
        /// The dynamic args must expose Username and Password string members, or the casts fail at
        /// runtime.
        /// </summary>
        public async Task LoginEvent(dynamic args)
        {
            // Only a plain stored password is compared as typed; a stored hash and an empty password
            // (the default, admin) are checked by VerifyHash alone.
            string storedPassword = MainService.allSettings.Setting.LoginPassword;
            // Stored values beginning with HashPrefix and "$" skip this comparison. For example,
            // stored "secret" with typed "secret" matches here, and VerifyHash is still evaluated
            // only if this is false.
            bool plainMatch = !string.IsNullOrEmpty(storedPassword) && !storedPassword.StartsWith(Settings.HashPrefix + "$") && storedPassword == (string)args.Password;
            if (plainMatch || MainService.VerifyHash(MainService.allSettings.Setting.LoginPassword, (string)args.Password))
            {
                // The username is tested only after the password is accepted, so a wrong password
                // reports "Wrong password" whatever username was typed.
                if ((string)args.Username == "admin")
                {
                    loginState.SetLogin(true, args.Username, args.Password);
                    // This reassignment happens only when VerifyHash rejects the password. The
                    // typed value then equals the stored plain value.
                    if (!MainService.VerifyHash(MainService.allSettings.Setting.LoginPassword, (string)args.Password))
                    {
                        MainService.allSettings.Setting.LoginPassword = (string)args.Password;
                    }
                    // With no alarm transmissions configured, the user lands on /settings.
                    // Otherwise the user goes to /sia-settings.
                    if (MainService.allSettings.AlarmTransmission.Count == 0)
                    {
                        NavManager.NavigateTo("/settings", false, false);
                    }
                    else
                    {
                        NavManager.NavigateTo("/sia-settings", false, false);
                    }
                }
                else
                {
                    passwordStatus = "Wrong username";
                }
            }
            else
            {
                passwordStatus = "Wrong password";
            }
        }

        [Inject]
        protected NavigationManager UriHelper { get; set; } = default!;

        [Inject]
        protected DialogService DialogService { get; set; } = default!;

        [Inject]
        protected TooltipService TooltipService { get; set; } = default!;

        [Inject]
        protected ContextMenuService ContextMenuService { get; set; } = default!;

        [Inject]
        protected NavigationManager NavManager { get; set; } = default!;

        [Inject]
        protected NotificationService NotificationService { get; set; } = default!;
        [Inject]
        protected LoginState loginState { get; set; }
        protected override async Task OnInitializedAsync()
        {
            await Load();
        }
        protected async Task Load()
        {
            await OnStart();
        }
        public async Task OnStart()
        {
            // These three checks set the same warning, so a later match just overwrites it. None
            // of them clears passwordStatus.
            if (string.IsNullOrEmpty(MainService.allSettings.Setting.LoginPassword))
            {
                passwordStatus = "Login is not secure, username is admin and password is admin, login and change it";
            }
            if (MainService.VerifyHash(MainService.allSettings.Setting.LoginPassword, "admin"))
            {
                passwordStatus = "Login is not secure, username is admin and password is admin, login and change it";
            }
            if (MainService.allSettings.Setting.LoginPassword == "admin")
            {
                passwordStatus = "Login is not secure, username is admin and password is admin, login and change it";
            }
        }

        /// <summary>
        /// Forwards to LoginEvent unchanged.
        /// </summary>
        protected async Task Login0Login(dynamic args)
        {
            await LoginEvent(args);
        }
    }
}
