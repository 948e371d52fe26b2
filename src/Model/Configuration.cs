/*
 * Keeps the virtual-printer list as XML through one shared XmlSerializer. Load reads the current
 * config file if it exists, else the legacy one, else returns an empty list. Save always writes
 * the current file, so loading a legacy file and then saving converts it.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Model.Queues;

namespace Model
{
    public class Configuration
    {
        static readonly XmlSerializer serializer = new XmlSerializer(typeof(Configuration));

        public List<VirtualPrinter> VirtualPrinters { get; set; } = new List<VirtualPrinter>();

        public static Configuration Load()
        {
            string file = File.Exists(Paths.ConfigFile) ? Paths.ConfigFile : Paths.LegacyConfigFile;
            if (!File.Exists(file))
            {
                return new Configuration();
            }

            using (Stream stream = File.OpenRead(file))
            {
                // Malformed XML makes Deserialize throw InvalidOperationException, which reaches
                // the caller.
                return (Configuration)serializer.Deserialize(stream);
            }
        }

        public void Save()
        {
            using (Stream stream = File.Create(Paths.ConfigFile))
            {
                serializer.Serialize(stream, this);
            }
        }
    }
}
