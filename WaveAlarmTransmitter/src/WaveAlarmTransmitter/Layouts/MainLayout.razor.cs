/*
 * Code-behind for the main layout. The sidebar button collapses or expands the Radzen sidebar and
 * body together. The logout button calls MainService.GetAllSettings(true), marks the injected
 * login state as logged out and forces a full navigation to the login page.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Radzen;
using Radzen.Blazor;
using WaveAlarmTransmitter.Data;
using WaveAlarmTransmitter.Services;

namespace WaveAlarmTransmitter.Layouts
{
	public class MainLayoutComponent : LayoutComponentBase
	{
		[Inject] protected LoginState loginState { get; set; }
		[Inject] protected NavigationManager NavManager { get; set; }

		private void Logout()
		{
			MainService.GetAllSettings(true);
			loginState.SetLogin(false, "admin", string.Empty);
			// forceLoad true makes the browser reload the page from the server instead of doing a
			// client-side route change, so the login page starts from new component state.
			NavManager.NavigateTo("/login", true);
		}

		public string versionInfo = "Alarm Transmitter 3.0.35, Ⓒ 2026 ElveVio - All rights reserved";

		protected RadzenBody body0;
		protected RadzenSidebar sidebar0;
		[Inject] protected NavigationManager UriHelper { get; set; }
		[Inject] protected DialogService DialogService { get; set; }
		[Inject] protected TooltipService TooltipService { get; set; }
		[Inject] protected ContextMenuService ContextMenuService { get; set; }
		[Inject] protected NotificationService NotificationService { get; set; }

		protected async Task SidebarToggle0Click(object args)
		{
			// Sidebar and body are toggled as a pair so their expanded states stay matched, and
			// each toggle goes through the component's dispatcher.
			await InvokeAsync(() => { sidebar0.Toggle(); });
			await InvokeAsync(() => { body0.Toggle(); });
		}

		protected async Task BtnLogoutClick(MouseEventArgs args)
		{
			Logout();
		}
	}
}
