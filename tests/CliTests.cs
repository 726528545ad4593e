/*
 * Runs the CLI commands end to end against the shared relay fixture. UseContext scripts the
 * console input and builds a fresh ZenvafenCliContext that keeps keys and cookies under a per-test
 * temp folder. It then points the static Program instance at that context, so each command picks
 * up the latest one. The first test inits a launch file, runs it, and then runs it again after
 * editing it.
 */
using Obvino.Common.Client.Cookie;
using Obvino.Common.Client.UI;
using Spectre.Console;
using Spectre.Console.Testing;
using Zenvafen.App.ZenvafenCli;
using Zenvafen.App.ZenvafenCli.ConsoleCommands;
using Zenvafen.Tunnel.Client;
using Xunit;

namespace Zenvafen.Tests;

/// <summary>
/// Tests in one xUnit collection never run in parallel, which matters because UseContext replaces
/// the global AnsiConsole.Console and Program.ProgramInstance.
/// </summary>
[Collection("relay")]
public class CliTests(RelayFixture relay)
{
    readonly string dir = Directory.CreateTempSubdirectory("zenvafen-cli-").FullName;

    ZenvafenCliContext UseContext(IUserInteraction ui, params string[] typedIn)
    {
        var console = new TestConsole();
        foreach (var line in typedIn) console.Input.PushTextWithEnter(line);
        AnsiConsole.Console = console;
        var context = new ZenvafenCliContext(ui, null, relay.Uri, new FileAsymKeyItemProvider(Path.Combine(dir, "keys")), new FileCookieProvider(dir));
        Program.ProgramInstance = new Program { Context = context };
        return context;
    }

    [Fact]
    public async Task Init_ThenRun_StartsTheProcessWithTheDecryptedSecrets_AndAnEditedTitleIsRefused()
    {
        var yml = Path.Combine(dir, "launch.yml");
        var output = Path.Combine(dir, "env.txt");
        // GREETING has a plain value, while API_TOKEN and DB_PASSWORD have none, so init prompts
        // for them. printenv writes the launched process's environment to env.txt.
        File.WriteAllText(yml, $"Title: Test launch\nEnvironment:\n- Name: GREETING\n  Value: hello\n- Name: API_TOKEN\n- Name: DB_PASSWORD\nProcessFile: /bin/sh\nProcessArguments: -c printenv>{output}\n");
        var user = new PhoneUser(Path.Combine(dir, "phone"));

        // The typed lines answer the prompts in order: "tok-123" for API_TOKEN, then "p@ss word"
        // for DB_PASSWORD.
        var context = UseContext(user, "tok-123", "p@ss word");
        // init ends waiting for a key press, which a test run without a console refuses.
        await Assert.ThrowsAsync<InvalidOperationException>(() => new InitCommandAsync().ExecuteAsync(null, new InitCommandAsync.Settings { File = yml }));
        var initialized = context.GetCommandFile(yml);
        Assert.False(string.IsNullOrEmpty(initialized.DekId));
        Assert.Equal("zenvafen", context.GetKeyString(initialized.Key).KeyType);
        // After init the file has a DEK id and a key, and neither the encrypted field nor the file
        // text holds the token in plain.
        Assert.Null(initialized.Environment[0].EncryptedValue);
        Assert.DoesNotContain("tok-123", File.ReadAllText(yml));

        UseContext(user);
        Assert.Equal(0, await new RunCommandAsync().ExecuteAsync(null, new RunCommandAsync.Settings { File = yml }));
        var env = File.ReadAllText(output);
        Assert.Contains("API_TOKEN=tok-123", env);
        Assert.Contains("DB_PASSWORD=p@ss word", env);
        Assert.Contains("GREETING=hello", env);
        // One pairing serves both init and run, because the same PhoneUser is passed to every
        // context.
        Assert.Equal(1, user.PairingCount);

        // Only the title changes, and the run is expected to end with the NotFound exit code.
        File.WriteAllText(yml, File.ReadAllText(yml).Replace("Title: Test launch", "Title: Edited"));
        UseContext(user);
        Assert.Equal((int)Obvino.Models.Http.ExitCode.NotFound, await new RunCommandAsync().ExecuteAsync(null, new RunCommandAsync.Settings { File = yml }));
    }

    [Fact]
    public async Task AnEmptyPairingCode_CancelsPairing()
    {
        var program = new Program();
        program.Context = UseContext(program, "");
        // An empty line typed at the pairing-code prompt is expected to return an error whose
        // message contains "cancelled".
        var input = await ((IUserInteraction)program).GetUserInputAsync("pairing-code");
        Assert.True(input.IsError());
        Assert.Contains("cancelled", input.Message);
    }
}
