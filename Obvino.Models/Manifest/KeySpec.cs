/*
 * One key to create: its name, color code, algorithm, optional parent key name and a flag for
 * publishing to the directory.
 */
namespace Obvino.Models.Manifest
{
    public class KeySpec
    {
        public string KeyName { get; set; }
        public string KeyColor { get; set; }
        public string KeyAlgo { get; set; }
        public string ParentKeyName { get; set; }
        public bool PublishToDirectory { get; set; }
    }

}
