/*
 * Writes this computer's baseline to an XML file, and reads such a file back.
 */
using System.IO;
using System.Xml.Serialization;
using Jalrerel.PluginSDK;
using Jalrerel.PluginSDK.DataModel;

namespace Jalrerel.ReportDomain
{
    public static class BaselineLoader
    {
        public static void SaveCurrentBaseline(IJalrerelApplication app, string file)
        {
            using (Stream stream = File.Create(file))
                new XmlSerializer(typeof(Baseline)).Serialize(stream, app.Data.CurrentBaseline);
        }

        public static Baseline LoadBaseline(Stream stream)
        {
            return (Baseline)new XmlSerializer(typeof(Baseline)).Deserialize(stream);
        }
    }
}
