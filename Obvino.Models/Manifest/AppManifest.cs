/*
 * Static catalog of the keys each application needs. The static constructor builds three manifests
 * once, each listing the keys to create at app initialization, and GetAppManifest picks one by
 * name. The manifests are public static fields shared by every caller, so any edit to their lists
 * is seen everywhere. AppLoginKeySpecs is left null in all three.
 */
using System;
using System.Collections.Generic;
using Obvino.Models.Const;

namespace Obvino.Models.Manifest
{
    public class AppManifest
    {
        public string AppName { get; set; }
        public string Vendor { get; set; }
        public List<KeySpec> AppInitKeySpecs { get; set; }
        public List<KeySpec> AppLoginKeySpecs { get; set; }

        public static AppManifest MailAppManifest;
        public static AppManifest FileManagerAppManifest;
        public static AppManifest NotesAppManifest;

        static AppManifest()
        {
            MailAppManifest = new AppManifest()
            {
                AppName = "Mail",
                Vendor = "obvino.com",
                AppInitKeySpecs = new List<KeySpec>()
            };
            // Each of the three manifests starts with the same blue AES root key.
            MailAppManifest.AppInitKeySpecs.Add(new KeySpec() { KeyName = "BlueKeyRoot", KeyColor = KeyColor.BLUE, KeyAlgo = KeyAlgo.AES });
            // Only the Mail manifest adds ECDSA keys, and it marks them for publishing to the
            // directory.
            MailAppManifest.AppInitKeySpecs.Add(new KeySpec() { KeyName = "client_app.message_read.", KeyColor = KeyColor.BLUE, KeyAlgo = KeyAlgo.ECDSA, PublishToDirectory = true });
            MailAppManifest.AppInitKeySpecs.Add(new KeySpec() { KeyName = "client_app.message_sign.", KeyColor = KeyColor.BLUE, KeyAlgo = KeyAlgo.ECDSA, PublishToDirectory = true });

            FileManagerAppManifest = new AppManifest()
            {
                AppName = "File Manager",
                Vendor = "obvino.com",
                AppInitKeySpecs = new List<KeySpec>()
            };
            FileManagerAppManifest.AppInitKeySpecs.Add(new KeySpec() { KeyName = "BlueKeyRoot", KeyColor = KeyColor.BLUE, KeyAlgo = KeyAlgo.AES });

            NotesAppManifest = new AppManifest()
            {
                AppName = "Notes",
                Vendor = "obvino.com",
                AppInitKeySpecs = new List<KeySpec>()
            };
            NotesAppManifest.AppInitKeySpecs.Add(new KeySpec() { KeyName = "BlueKeyRoot", KeyColor = KeyColor.BLUE, KeyAlgo = KeyAlgo.AES });
        }

        public static AppManifest GetAppManifest(string appName)
        {
            // Matching ignores case, so 'MAIL' returns the Mail manifest; a null name throws at
            // this call.
            var an = appName.ToLower();
            if (an == "mail") return MailAppManifest;
            if (an == "notes") return NotesAppManifest;

            // Any other name, including 'File Manager' or a misspelling, falls back to the File
            // Manager manifest.
            return FileManagerAppManifest;
        }

    }
}
