/*
 * Base class for the CLI's async commands. It gives every command the shared Program singleton and
 * its context, and a default ExecuteAsync that returns 0 without doing anything.
 */
using Spectre.Console;
using Spectre.Console.Cli;

namespace Zenvafen.App.ZenvafenCli.ConsoleCommands
{
    public class CommandBaseAsync<TSettings> : AsyncCommand<TSettings> where TSettings : CommandSettings
    {
        public Program Instance => Program.ProgramInstance;

        public ZenvafenCliContext Context => Program.ProgramInstance.Context;

        public override async Task<int> ExecuteAsync(CommandContext context, TSettings settings)
        {
            return 0;
        }

    }
}
