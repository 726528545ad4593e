/*
 * YAML shape of a command file: title, DekId and wrapped key string, environment entries, and the
 * process to launch.
 */
namespace Zenvafen.App.ZenvafenCli.Models
{
    public class CommandFile
    {
        public string Title { get; set; }
        public string DekId { get; set; }
        public string Key { get; set; }
        public List<EnvironmentItem> Environment { get; set; }

        public string ProcessType { get; set; }
        public string ProcessFile { get; set; }
        public string ProcessArguments { get; set; }
    }

    public class EnvironmentItem
    {
        public string Name { get; set; }
        /// <summary>
        /// A blank value marks a secret stored in EncryptedValue.
        /// </summary>
        public string Value { get; set; }
        public string EncryptedValue { get; set; }

    }
}
