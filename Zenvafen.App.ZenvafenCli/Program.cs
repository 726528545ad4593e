/*
 * Entry point, and the console implementation of the client library's user-interaction interface.
 * Main loads the optional appsettings.json and creates the static ProgramInstance. It builds the
 * context with itself as UI and file-based key and cookie stores, which commands reach through
 * ProgramInstance. Spectre's CommandApp then dispatches to init or run, and its exit code is
 * passed to Environment.Exit. QR requests are shown as the raw string plus ASCII art, and pairing
 * asks for a code typed at the console.
 */
using Microsoft.Extensions.Configuration;
using Obvino.Common.Client.Cookie;
using Zenvafen.App.ZenvafenCli.ConsoleCommands;
using Zenvafen.Tunnel.Client;
using Spectre.Console.Cli;

namespace Zenvafen.App.ZenvafenCli
{
    public class Program : Obvino.Common.Client.UI.IUserInteraction
    {

        /// <summary>
        /// Last segment of the app folder, so stored keys and cookies are kept apart per
        /// environment name.
        /// </summary>
        public const string ENVIRONMENT_NAME = "prod";

        /// <summary>
        /// the static instance of the program
        /// </summary>
        public static Program ProgramInstance { get; set; }

        /// <summary>
        /// the configuration for the current running app
        /// </summary>
        private IConfigurationRoot Configuration { get; set; }


        public ZenvafenCliContext Context { get; set; }

        /// <summary>
        /// Resolves to Documents/ZenvafenProcessLauncher/prod; keys and cookies share this folder.
        /// </summary>
        public string AppRootPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "ZenvafenProcessLauncher", ENVIRONMENT_NAME);
        public string CookieFolderPath => AppRootPath;
        public string PublicKeyFolderPath => AppRootPath;

        public static void Main(string[] args)
        {
            var builder = new ConfigurationBuilder()
                .AddJsonFile("appsettings.json", optional: true, reloadOnChange: false);

            // Must be assigned before any command runs, since commands reach Program and the
            // context through this static property.
            ProgramInstance = new Program() { Configuration = builder.Build() };

            // Falls back to a built-in URI when the setting is missing; the domain has no fallback
            // and may be null.
            var tunnelServiceUri = ProgramInstance.Configuration["Settings:TunnelServiceUri"] ?? "https://api.example/zenvafen-blind-api/";
            var tunnelServiceDomain = ProgramInstance.Configuration["Settings:TunnelServiceDomain"];

            // Created before the file providers that store data in it.
            Directory.CreateDirectory(ProgramInstance.AppRootPath);
            var asymKeyItemProvider = new FileAsymKeyItemProvider(ProgramInstance.PublicKeyFolderPath);
            var cookieProvider = new FileCookieProvider(ProgramInstance.CookieFolderPath);

            // SET UP DEPENDENCY INJECTION
            ProgramInstance.Context = new ZenvafenCliContext(ui: ProgramInstance, tunnelServiceDomain, tunnelServiceUri, asymKeyItemProvider, cookieProvider);

            // The type argument makes run the default command, so "tool file.yml" behaves like
            // "tool run file.yml".
            var app = new CommandApp<RunCommandAsync>();
            app.Configure((config) =>
            {
                config.AddCommand<InitCommandAsync>("init");
                config.AddCommand<RunCommandAsync>("run");
            });
            var exitCode = app.Run(args);

            // Environment.Exit ends the process with the command's exit code.
            ProgramInstance.Exit(exitCode);
        }

        public void Exit(int exitCode = 0)
        {
            Environment.Exit(exitCode);
        }

        public void ConsoleWriteLine(string message)
        {
            Console.WriteLine(message);
        }

        public void ConsoleWrite(string message)
        {
            Console.Write(message);
        }


        private async Task RunAsync()
        {
        }

        public void ShowUsernameWindow(Action<string> continueWithUsername)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Hiding the QR code clears the whole console.
        /// </summary>
        void Obvino.Common.Client.UI.IUserInteraction.HideQrCodeWindow(string sessionId)
        {
            Invoked_HideQrCodeWindow(sessionId);
        }

        void Obvino.Common.Client.UI.IUserInteraction.ShowQrCodeWindow(string sessionId, string qrString)
        {
            Invoked_ShowQrCodeWindow(sessionId, qrString);
        }
        Task Obvino.Common.Client.UI.IUserInteraction.ShowQrCodeWindowAsync(string sessionId, string qrString)
        {
            Invoked_ShowQrCodeWindow(sessionId, qrString);

            return Task.CompletedTask;
        }

        void Obvino.Common.Client.UI.IUserInteraction.ShowError(string message)
        {
            Invoked_ShowMessage(message, true);
        }

        void Obvino.Common.Client.UI.IUserInteraction.ShowMessage(string message)
        {
            Invoked_ShowMessage(message, false);
        }

        public void Invoked_ShowMessage(string message, bool isError)
        {
            ConsoleWriteLine((isError ? "ERROR: " : "Message: " ) + message);
        }

        public void Invoked_ShowQrCodeWindow(string sessionId, string qrString)
        {
            // Prints the raw QR text first, so it can be copied if the ASCII code cannot be
            // scanned.
            ConsoleWriteLine(qrString ?? "");

            var qrGenerator = new QRCoder.QRCodeGenerator();
            // Error-correction level Q lets the code still be read when part of it is damaged or
            // poorly rendered.
            var qrCodeData = qrGenerator.CreateQrCode(qrString, QRCoder.QRCodeGenerator.ECCLevel.Q);
            var qrCode = new QRCoder.AsciiQRCode(qrCodeData);
            var graphicString = qrCode.GetGraphicSmall(true, false);
            ConsoleWriteLine(graphicString);


        }

        public void Invoked_HideQrCodeWindow(string sessionId)
        {
            Spectre.Console.AnsiConsole.Clear();
        }

        /// <summary>
        /// Message windows have no console form; these handlers only print a marker line.
        /// </summary>
        void Obvino.Common.Client.UI.IUserInteraction.ShowMessageWindow(string title)
        {
            ConsoleWriteLine("ShowMessageWindow()");
        }

        void Obvino.Common.Client.UI.IUserInteraction.HideMessageWindow()
        {
            ConsoleWriteLine("HideMessageWindow()");
        }

        /// <summary>
        /// Title and subtitle go on one line, joined by " - ".
        /// </summary>
        void Obvino.Common.Client.UI.IUserInteraction.SetDescription(string title, string subtitle)
        {
            ConsoleWriteLine(title + " - " + subtitle);
        }

        void Obvino.Common.Client.UI.IUserInteraction.SetTunnelServiceUri(string tunnelServiceUri)
        {
        }

        /// <summary>
        /// Pairing input: the screen is cleared and the user is asked for the code shown on the
        /// phone. An empty or whitespace answer returns an error response that cancels pairing; any
        /// other text is returned as a success.
        /// </summary>
        async Task<Obvino.Models.Http.HttpResponseModel<Obvino.Models.Http.StringResponse>> Obvino.Common.Client.UI.IUserInteraction.GetUserInputAsync(string inputContext)
        {

            Spectre.Console.AnsiConsole.Clear();
            ConsoleWriteLine(" ");
            ConsoleWriteLine(" ");
            ConsoleWriteLine(" ");
            Context.WriteHeader("[red]PAIRING with your mobile phone[/]");

            string pairingCode = Spectre.Console.AnsiConsole.Ask<string>("Enter the [green]Pairing Code[/] displayed by your phone (3 characters, or empty to cancel): ", string.Empty);
            if (string.IsNullOrWhiteSpace(pairingCode))
            {
                return ZenvafenCliContext.ErrorStringResponse("Pairing has been cancelled (by user entering an empty Pairing Code)");
            }
            return ZenvafenCliContext.SuccessStringResponse(pairingCode);
        }

    }
}
