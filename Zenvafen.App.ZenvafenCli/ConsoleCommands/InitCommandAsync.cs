/*
 * Encrypts the secret entries of a YAML command file under a freshly generated symmetric key, has
 * the phone wrap that key, and writes the result back into the same file. Each entry with a blank
 * Value is prompted for, encrypted with the new key and stored as base64 in EncryptedValue. The
 * context is then initialised from the tunnel settings, and associated data is built for a new
 * DekId. WrapKeyAsync shows a QR code and returns the wrapped key, which is stored as a key string
 * in Key. Every early return happens before SaveCommandFile, so a failed or empty run leaves the
 * file untouched.
 */
using Obvino.Models.Data;
using Obvino.Models.Http;
using Obvino.Common.Crypto;
using Obvino.Common.Proto.Crypto;
using Obvino.Proto.Zenvafen.Api;
using Obvino.Shared.Core;
using Spectre.Console;
using Spectre.Console.Cli;
using System.ComponentModel;
using static Zenvafen.App.ZenvafenCli.Program;

namespace Zenvafen.App.ZenvafenCli.ConsoleCommands
{
    public class InitCommandAsync : CommandBaseAsync<InitCommandAsync.Settings>
    {
        public class Settings : CommandSettings
        {
            [Description("Path to YAML file that contains zenvafen command definition")]
            [CommandArgument(0, "<file>")]
            public string File { get; init; }
        }

        public override async Task<int> ExecuteAsync(CommandContext context, Settings settings)
        {
            Context.WriteHeader($"Starting [blue]init[/] command on [blue]{settings.File}[/]");

            var commandFile = Context.GetCommandFile(settings.File);

            // Generate DEK:
            CryptoKey dek = CryptoUtils.GetRandomSymKey();

            Context.WriteHeader($"[red]Please provide values for {commandFile.Environment.Count} secrets defined in your YML file[/]");
            // Counts the entries that received an encrypted value; if it stays 0, no key is
            // wrapped and nothing is saved.
            var envNotEmptyCount = 0;
            foreach (var item in commandFile.Environment)
            {
                // A blank Value marks the entry as a secret to ask for; entries with a Value stay
                // plaintext and get their EncryptedValue cleared.
                if (string.IsNullOrWhiteSpace(item.Value))
                {
                    string secretValue;
                    while (true)
                    {
                        // Pressing Enter gives the empty default, which has no prefix and is
                        // accepted as the literal secret.
                        secretValue = AnsiConsole.Ask<string>($"Value for [green]{item.Name}[/]? ", string.Empty);
                        var loadFileText = "load-from-file:";
                        if (!secretValue.StartsWith(loadFileText))
                        {
                            break;
                        }
                        // The rest of the answer is trimmed and used as a path: "load-from-file:
                        // ./key.pem" reads the contents of ./key.pem as the secret. A missing or
                        // unreadable path repeats the prompt.
                        var filePath = secretValue[loadFileText.Length..].Trim();
                        if (File.Exists(filePath))
                        {
                            secretValue = File.ReadAllText(filePath);
                            break;
                        }
                        AnsiConsole.MarkupLine($"File path [red]'{filePath}'[/] does not exist, or you do not have permissions to read it. Please provide another value");
                    }
                    // Casting null to byte[] picks the overload whose third parameter is a byte
                    // array, since a bare null could match more than one.
                    item.EncryptedValue = CryptoUtils.SymEncryptPaddedString(secretValue, dek, (byte[])null).GetBase64String();
                    ++envNotEmptyCount;
                }
                else
                {
                    AnsiConsole.MarkupLine($"Value for [green]{item.Name}[/]: {item.Value}");
                    item.EncryptedValue = null;
                }
            }

            if (envNotEmptyCount == 0)
            {
                Context.WriteInfo($"Found no environment variables to encrypt. No changes has been done to the [blue]{settings.File}[/] file");
                return (int)ExitCode.Success;
            }
            // Must run before GetAdDek and WrapKeyAsync, because it sets up the context from the
            // tunnel settings the server calls need.
            await Context.InitFromConfigAsync();

            //new guid:
            commandFile.DekId = Guid.NewGuid().ToString();

            // Passing no existing key starts new associated data: empty KekName, a creation time
            // and TopLevelKey 1, plus the app name, DekId and title.
            var adDekResponse = Context.GetAdDek(null, commandFile.DekId, commandFile.Title);
            if (!adDekResponse.IsSuccess())
            {
                Context.WriteError(adDekResponse.Message);
                return (int)ExitCode.NotFound;
            }

            Context.WriteHeader($"[red]Scan below QR code with ZENVAFEN app[/]");
            HttpResponseModel<Obvino.Proto.Zenvafen.Api.WrapKeyResponse> wrapKeyResponse = await Context.WrapKeyAsync(dek, adDekResponse.Data);

            if (!wrapKeyResponse.IsSuccess())
            {
                Context.WriteError(wrapKeyResponse.Message);
                return (int)ExitCode.Error;
            }

            // Only the first returned item is used; its wrapped key becomes the string that run
            // later parses back.
            commandFile.Key = Context.GetKeyString(wrapKeyResponse.Data.Items[0].WrappedKey);

            // Serialises the whole model, so secret entries are saved with a blank Value and a
            // filled EncryptedValue.
            Context.SaveCommandFile(commandFile, settings.File);

            Context.WriteHeader($"[green]SUCCESS[/] - [blue]init[/] command on [blue]{settings.File}[/] has been completed");
            Instance.ConsoleWriteLine("Press any key to exit ...");
            Console.ReadKey();
            return (int)ExitCode.Success;
        }
    }
}
