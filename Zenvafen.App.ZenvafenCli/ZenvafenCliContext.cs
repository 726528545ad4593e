/*
 * Client context for the CLI. It extends the library ClientContext with tunnel settings, Spectre
 * console output helpers, YAML load and save of CommandFile, key-string conversion and
 * associated-data building. Init and run both call GetCommandFile, then InitFromConfigAsync, then
 * GetAdDek, then a wrap or unwrap. The two GetKeyString overloads convert between the wrapped key
 * and the string kept in the file's Key field.
 */
using Zenvafen.Client.Context;
using Obvino.Common.Client.UI;
using Spectre.Console;
using Zenvafen.Tunnel.Client;
using Obvino.Shared.Core;
using Obvino.Models;
using Obvino.Proto;
using Obvino.Proto.Zenvafen;
using Obvino.Models.Data;
using YamlDotNet.Serialization;
using YamlDotNet.Serialization.NamingConventions;
using Obvino.Common.Proto.Crypto;
using Spectre.Console.Rendering;
using Obvino.Models.Http;
using Zenvafen.App.ZenvafenCli.Models;
using Zenvafen.App.ZenvafenCli.ConsoleCommands;
using Obvino.Proto.Zenvafen.Api;
using System;

namespace Zenvafen.App.ZenvafenCli
{
    public class ZenvafenCliContext : ClientContext
    {
        /// <summary>
        /// The name of the app displayed to the QC user when he's linking the QC client
        /// </summary>
        public const string APP_NAME = "PROCESS LAUNCHER";

        public string TunnelServiceUri { get; set; }
        public string TunnelServiceDomain { get; set; }

        /// <summary>
        /// The app name and the key and cookie providers go to the base; the tunnel settings are
        /// kept here for InitFromConfigAsync.
        /// </summary>
        public ZenvafenCliContext(IUserInteraction ui, string tunnelServiceDomain, string tunnelServiceUri, IAsymKeyItemProvider asymKeyItemProvider, Obvino.Common.Client.Cookie.ICookieProvider cookieProvider) :
            base(appName: APP_NAME, ui, asymKeyItemProvider: asymKeyItemProvider, cookieProvider: cookieProvider)
        {
            TunnelServiceDomain = tunnelServiceDomain;
            TunnelServiceUri = tunnelServiceUri;
        }

        /// <summary>
        /// The text is Spectre markup, so tags such as [blue] are rendered as colour.
        /// </summary>
        public void WriteHeader(string header)
        {
            AnsiConsole.Write(new Rule(header).LeftJustified());
        }

        public void WriteError(string message)
        {
            AnsiConsole.MarkupLine("[red]ERROR[/] - " + message);
        }

        public void WriteInfo(string message)
        {
            // A null message prints an empty line.
            AnsiConsole.MarkupLine(message ?? "");
        }

        public void WriteLine(string message)
        {
            // Writes text as-is without markup parsing, so process output containing square
            // brackets prints as written.
            AnsiConsole.WriteLine(message ?? "");
        }

        /// <summary>
        /// Passes the stored domain and URI to the base initialisation, then prints the tunnel
        /// server's base URL.
        /// </summary>
        public async Task<HttpResponseModel<StringResponse>> InitFromConfigAsync()
        {
            var response = await base.InitFromConfigAsync(TunnelServiceDomain, TunnelServiceUri);
            // With no tunnel client the line shows an empty server.
            WriteInfo("Tunnel Server: " + TunnelClient?.BaseUrl);
            return response;
        }

        public CommandFile GetCommandFile(string file)
        {
            var fileYaml = File.ReadAllText(file);

            // The PascalCase convention makes YAML keys match property names, e.g. DekId: or
            // ProcessFile:. By default YamlDotNet throws on a key with no matching property, and
            // ReadAllText throws for a missing file.
            var deserializer = new DeserializerBuilder()
                .WithNamingConvention(PascalCaseNamingConvention.Instance)
                .Build();
            return deserializer.Deserialize<CommandFile>(fileYaml);
        }

        public void SaveCommandFile(CommandFile commandFile, string file)
        {
            // Uses the same convention so a saved file reads back. The file is rewritten whole
            // from the model, so any YAML comments or unknown content are lost.
            var serializer = new SerializerBuilder()
                .WithNamingConvention(PascalCaseNamingConvention.Instance)
                .Build();
            var fileYaml = serializer.Serialize(commandFile);
            File.WriteAllText(file, fileYaml);
        }

        /// <summary>
        /// Stores the wrapped key as a QR-style string with key type "zenvafen"; run reads it back
        /// through the string overload.
        /// </summary>
        public string GetKeyString(SymEncryptedBytes wrappedKey)
        {
            KeyString keyString = new()
            {
                KeyType = KeyString.KEY_TYPE_ZENVAFEN,
                WrappedKey = wrappedKey.GetBase64String()
            };
            return keyString.ToQrString();
        }

        public KeyString GetKeyString(string keyString)
        {
            // Inverse of the overload above: parses the stored string back into a KeyString whose
            // WrappedKey is base64.
            return KeyString.Create(keyString);
        }

        public AssociatedDataDek GetBlankAssociatedData()
        {
            // Associated data with only KekName set to empty.
            return new AssociatedDataDek
            {
                KekName = string.Empty
            };
        }

        /// <summary>
        /// Builds the associated data for a DEK and checks it against the data sealed in
        /// existingSeb. CanStartNewDekChain returns it without checks.
        /// MustHaveSameInvalidCarriedOverFields compares with InvalidDifferenceWith. Every other
        /// value compares with DifferenceWith, and a non-blank difference becomes an error
        /// response.
        /// </summary>
        public HttpResponseModel<AssociatedDataDek> GetAdDek(SymEncryptedBytes existingSeb, string dekId, string title, Validation validation = Validation.MustHaveSameCarriedOverFields)
        {
            HttpResponseModel<AssociatedDataDek> response = new();

            var currentAd = existingSeb?.GetAssociatedDataDek();

            AssociatedDataDek generatedAd = new();

            if (currentAd == null)
            {
                generatedAd.KekName = string.Empty;
                // A new chain gets a creation time truncated to minutes and TopLevelKey 1.
                generatedAd.Created = SharedUtils.GetTimestampNowTruncatedToMinutes();
                generatedAd.TopLevelKey = 1;
            }
            else
            {
                // Copies the carried-over fields from the sealed data, so an unchanged file
                // rebuilds matching values.
                generatedAd.CopyCarriedOverFields(currentAd);
            }
            // AppName and DekId are set from the current inputs in both branches, after any copy.
            generatedAd.AppName = AppName;
            generatedAd.DekId = dekId;
            // A blank title adds no "File Title" item.
            if (!string.IsNullOrWhiteSpace(title))
            {
                generatedAd.AssociatedDataItems.Add(new AssociatedDataItem { Key = "File Title", Value = title });
            }

            if (validation == Validation.CanStartNewDekChain)
            {
                response.Data = generatedAd;
                return response;
            }
            else if (validation == Validation.MustHaveSameInvalidCarriedOverFields)
            {
                // With no existing key, currentAd is null, the difference is null and the response
                // succeeds; the same holds in the default branch.
                var carriedOverDiff = currentAd?.InvalidDifferenceWith(generatedAd);

                if (string.IsNullOrWhiteSpace(carriedOverDiff))
                {
                    response.Data = generatedAd;
                }
                else
                {
                    response.SetError("Data integrity error - RESEALING - these unexpected changes are not allowed: " + carriedOverDiff);
                }

                return response;
            }
            else
            {
                var carriedOverDiff = currentAd?.DifferenceWith(generatedAd);

                if (string.IsNullOrWhiteSpace(carriedOverDiff))
                {
                    response.Data = generatedAd;
                }
                else
                {
                    response.SetError("Data integrity error - resource secret DEK - found unexpected differences in the following fields: " + carriedOverDiff);
                }

                return response;
            }
        }

    }
}
