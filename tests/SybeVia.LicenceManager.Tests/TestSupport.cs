using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using SybeVia.LicenceManager.Services.Classes;
using Xunit;

// The tests share the licence file in the program folder, so none run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SybeVia.LicenceManager.Tests
{
    internal static class TestSupport
    {
        /// <summary>The folder of the licence manager's exe, where it keeps SDLF.SYS.</summary>
        public static readonly string ProgramFolder = Path.GetDirectoryName(typeof(LicenceFileManager).Assembly.Location);

        public static readonly string LicenceFilePath = Path.Combine(ProgramFolder, Constants.LicenceFileName);

        /// <summary>A manager as the program creates it, starting from no licence file.</summary>
        public static LicenceFileManager NewManager()
        {
            File.Delete(LicenceFilePath);
            return new LicenceFileManager();
        }

        public static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        public static void Invoke(object target, string method)
        {
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, new object[] { null, EventArgs.Empty });
        }

        /// <summary>
        /// Runs the action in an application domain whose app settings are exactly the given ones,
        /// and returns what the action stored with AppDomain.SetData("result", ...).
        /// </summary>
        public static object RunWithSettings(IDictionary<string, string> settings, CrossAppDomainDelegate action)
        {
            var configFile = Path.GetTempFileName();
            new XElement("configuration", new XElement("appSettings",
                settings.Select(s => new XElement("add", new XAttribute("key", s.Key), new XAttribute("value", s.Value))))).Save(configFile);

            var domain = AppDomain.CreateDomain("settings", null, new AppDomainSetup { ApplicationBase = ProgramFolder, ConfigurationFile = configFile });
            try
            {
                domain.DoCallBack(action);
                return domain.GetData("result");
            }
            finally
            {
                AppDomain.Unload(domain);
                File.Delete(configFile);
            }
        }
    }
}
