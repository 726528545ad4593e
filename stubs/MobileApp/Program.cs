// STAND-IN for the ZENVAFEN mobile app (the key holder), which is not part of this project. Run it
// with the QR string that a phone would scan:
//   dotnet run --project stubs/MobileApp -- "<qr string>" [--data <folder>]
namespace Zenvafen.Stubs.MobileApp;

public static class Program
{
    public static async Task<int> Main(string[] args)
    {
        var qr = args.FirstOrDefault(a => !a.StartsWith("--"));
        int dataIndex = Array.IndexOf(args, "--data");
        var folder = dataIndex >= 0 && dataIndex + 1 < args.Length
            ? args[dataIndex + 1]
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".zenvafen-mobile-stub");
        if (string.IsNullOrWhiteSpace(qr))
        {
            Console.WriteLine("usage: MobileApp <qr string> [--data <folder>]");
            return 2;
        }

        var app = new MobileApp(folder) { Log = Console.WriteLine };
        var error = await app.RunAsync(qr);
        if (error != null)
        {
            Console.WriteLine("ERROR - " + error);
            return 1;
        }
        return 0;
    }
}
