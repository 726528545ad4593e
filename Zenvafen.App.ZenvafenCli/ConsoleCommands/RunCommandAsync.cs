/*
 * Reverses init and launches the configured process with the secrets in its environment. It parses
 * the file's Key string into the wrapped key and rebuilds the associated data from it. It then
 * asks the phone, through a QR code, to unwrap the key, and decrypts every blank-valued entry with
 * it. Plain and decrypted values go into one dictionary handed to Execute. Execute, ExecuteCmd and
 * ExecuteBash each start a process and turn its Exited event into a Task through a
 * TaskCompletionSource. Only Execute is called from ExecuteAsync.
 */
using Obvino.Models.Data;
using Obvino.Models.Http;
using Obvino.Common.Crypto;
using Obvino.Common.Proto.Crypto;
using Obvino.Proto.Zenvafen.Api;
using Obvino.Shared.Core;
using Zenvafen.App.ZenvafenCli.Models;
using Spectre.Console;
using Spectre.Console.Cli;
using System.ComponentModel;
using System.Diagnostics;

namespace Zenvafen.App.ZenvafenCli.ConsoleCommands
{
    public class RunCommandAsync : CommandBaseAsync<RunCommandAsync.Settings>
    {
        public class Settings : CommandSettings
        {
            [Description("Path to YAML file that contains zenvafen command definition")]
            [CommandArgument(0, "<file>")]
            public string File { get; init; }
        }

        public override async Task<int> ExecuteAsync(CommandContext context, Settings settings)
        {
            Context.WriteHeader($"Starting [blue]run[/] command on [blue]{settings.File}[/]");

            var commandFile = Context.GetCommandFile(settings.File);

            var keyString = Context.GetKeyString(commandFile.Key);

            // The base64 wrapped key from the key string becomes a SymEncryptedBytes, whose
            // embedded associated data GetAdDek compares against.
            var wrappedKey = SymEncryptedBytes.Create(keyString.WrappedKey);

            await Context.InitFromConfigAsync();

            // The rebuilt data takes DekId and Title from the file. With the default validation,
            // any difference DifferenceWith reports against the sealed data ends the command with
            // NotFound.
            var adDekResponse = Context.GetAdDek(wrappedKey, commandFile.DekId, commandFile.Title);
            if (adDekResponse.IsError())
            {
                Context.WriteError(adDekResponse.Message);
                return (int)ExitCode.NotFound;
            }

            Context.WriteHeader($"[red]Scan below QR code with ZENVAFEN app[/]");
            HttpResponseModel<UnwrapKeyResponse> unwrapKeyResponse = 
                await Context.UnwrapKeyAsync(wrappedKey, adDekResponse.Data, true);

            if (!unwrapKeyResponse.IsSuccess())
            {
                Context.WriteError(unwrapKeyResponse.Message);
                return (int)ExitCode.Error;
            }

            // The first item's unwrapped key is the DEK that init used to encrypt the secrets.
            CryptoKey dek = unwrapKeyResponse.Data.Items[0].UnwrappedKey;

            Dictionary<string, string> envars = new Dictionary<string, string>();
            foreach (var item in commandFile.Environment)
            {
                // Same rule as init: a blank Value means the secret is in EncryptedValue.
                // Dictionary.Add throws if two entries share a Name.
                if (string.IsNullOrWhiteSpace(item.Value))
                {
                    var secretValue = CryptoUtils.SymDecryptPaddedString(item.EncryptedValue, dek, null);
                    envars.Add(item.Name, secretValue);
                }
                else
                {
                    envars.Add(item.Name, item.Value);
                }
            }


            // Clears the QR code and prompts off the screen before the process output starts.
            AnsiConsole.Clear();

            Context.WriteHeader($"Starting your Process: [blue]{commandFile.ProcessFile}[/] [green]{commandFile.ProcessArguments}[/]");
            // The await rethrows the exception set for a non-zero exit code or a failed start. It
            // throws TimeoutException if the process has not exited within 20 seconds; WaitAsync
            // does not stop the process. In these cases the success header is not written.
            await Execute( commandFile.ProcessFile, commandFile.ProcessArguments, envars)
                .WaitAsync(TimeSpan.FromSeconds(20));


            Context.WriteHeader($"[green]SUCCESS[/] - [blue]run[/] command on [blue]{settings.File}[/] has been executed");
            return (int)ExitCode.Success;

        }

         /// <summary>
         /// Starts processFile directly with the given environment. The returned task completes
         /// with 0 on exit code 0 and faults on any other exit code or on a failed start.
         /// </summary>
         public Task<int> Execute(string processFile, string processArguments, Dictionary<string,string> envars)
        {

            var result = new TaskCompletionSource<int>();

            // A null argument string is treated as empty, and each double quote gets a backslash:
            // say "hi" becomes say \"hi\".
            var escapedArgs = (processArguments ?? string.Empty).Replace("\"", "\\\"");
            // UseShellExecute must be false for EnvironmentVariables to apply, and
            // EnableRaisingEvents must be true for Exited to fire.
            var process = new Process
            {
                StartInfo = new ProcessStartInfo
                {
                    FileName = processFile,
                    Arguments = escapedArgs,
                    UseShellExecute = false,
                    CreateNoWindow = false
                },
                EnableRaisingEvents = true
            };

            foreach (var entry in envars)
            {
                // The collection starts as a copy of this process's environment; the indexer
                // overwrites any inherited variable of the same name.
                process.StartInfo.EnvironmentVariables[entry.Key] =  entry.Value;
            }

            process.Exited += (sender, args) =>
            {
                // ExitCode is read before Dispose, which runs last in the handler.
                if (process.ExitCode != 0)
                {
                    result.SetException(new Exception($"Process '{process.StartInfo.FileName} {process.StartInfo.Arguments}' failed with exit code [{process.ExitCode}]"));
                }
                else
                {
                    result.SetResult(0);
                }
                process.Dispose();
            };

            try
            {
                Context.WriteHeader($"Executing: [blue]{process.StartInfo.FileName} {process.StartInfo.Arguments}[/]");
                process.Start();
            }
            catch (Exception e)
            {
                Context.WriteError(e.ToString());
                // A start failure faults the task instead of throwing, so callers see every
                // failure through the task.
                result.SetException(e);
            }

            return result.Task;
        }

        /// <summary>
        /// Runs cmd through cmd /c with the same escaping, environment handling and
        /// exit-code-to-task logic as Execute.
        /// </summary>
        public Task<int> ExecuteCmd(string cmd, Dictionary<string, string> envars)
        {
            var result = new TaskCompletionSource<int>();

            var escapedArgs = cmd.Replace("\"", "\\\"");
            var process = new Process
            {
                StartInfo = new ProcessStartInfo
                {
                    FileName = "cmd",
                    Arguments = "/c " + escapedArgs,
                    UseShellExecute = false,
                    CreateNoWindow = false
                },
                EnableRaisingEvents = true
            };

            foreach (var entry in envars)
            {
                process.StartInfo.EnvironmentVariables[entry.Key] = entry.Value;
            }

            process.Exited += (sender, args) =>
            {
                if (process.ExitCode != 0)
                {
                    result.SetException(new Exception($"Command `{cmd}` failed with exit code `{process.ExitCode}`"));
                }
                else
                {
                    result.SetResult(0);
                }
                process.Dispose();
            };

            try
            {
                Context.WriteHeader($"Executing: [blue]{process.StartInfo.FileName} {process.StartInfo.Arguments}[/]");
                process.Start();
            }
            catch (Exception e)
            {
                Context.WriteError(e.ToString());
                result.SetException(e);
            }

            return result.Task;
        }

        /// <summary>
        /// Runs cmd through bash -c. Stdout and stderr are captured and printed once the process
        /// has exited.
        /// </summary>
        public Task<int> ExecuteBash(string cmd, Dictionary<string, string> envars)
        {
            var result = new TaskCompletionSource<int>();

            // Escaping keeps the command as one quoted argument: echo "a" becomes -c "echo \"a\"".
            var escapedArgs = cmd.Replace("\"", "\\\"");

            var process = new Process
            {
                StartInfo = new ProcessStartInfo
                {
                    FileName = "bash",
                    Arguments = $"-c \"{escapedArgs}\"",
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    UseShellExecute = false,
                    CreateNoWindow = true,
                },
                EnableRaisingEvents = true
            };

            foreach (var entry in envars)
            {
                // Unlike the indexer used above, StringDictionary.Add throws when the name is
                // already present, including any variable inherited from this process.
                process.StartInfo.EnvironmentVariables.Add(entry.Key, entry.Value);
            }

            process.Exited += (sender, args) =>
            {
                // Both streams are read to the end inside the handler; stderr goes out in red
                // through WriteError and stdout is written literally.
                var error = process.StandardError.ReadToEnd();
                var stdout = process.StandardOutput.ReadToEnd();
                if (!string.IsNullOrWhiteSpace(error))
                {
                    Context.WriteError(error);
                }
                if (!string.IsNullOrWhiteSpace(stdout))
                {
                    Context.WriteLine(stdout);
                }

                if (process.ExitCode != 0)
                {
                    result.SetException(new Exception($"Command `{cmd}` failed with exit code `{process.ExitCode}`"));
                }
                else
                {
                    result.SetResult(0);

                }
                process.Dispose();
            };

            try
            {
                process.Start();
            }
            catch (Exception e)
            {
                Context.WriteError(e.ToString());
                result.SetException(e);
            }

            return result.Task;
        }
    }
}
