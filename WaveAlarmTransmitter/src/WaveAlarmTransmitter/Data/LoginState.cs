namespace WaveAlarmTransmitter.Data
{
    /// <summary>Who is logged in to the web interface, for one browser connection (circuit).</summary>
    public class LoginState
    {
        public bool IsLoggedIn { get; private set; }
        public string UserName { get; private set; } = string.Empty;
        public string Password { get; private set; } = string.Empty;

        public void SetLogin(bool loggedIn, string user, string password)
        {
            IsLoggedIn = loggedIn;
            UserName = user;
            Password = password;
        }
    }
}
