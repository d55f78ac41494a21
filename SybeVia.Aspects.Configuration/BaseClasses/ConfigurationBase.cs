/*
 * Base for every settings reader here. The constructor snapshots the process's app settings,
 * connection strings and app setting key list. GetConfigValue adds a fixed prefix to the requested
 * name, checks the result against that snapshot, and can decrypt the value. The decryptor is
 * created only on the first encrypted read.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Linq;
using System.Threading;
using SybeVia.Aspects.Configuration.Interfaces;
using SybeVia.Aspects.Cryptography;

namespace SybeVia.Aspects.Configuration.BaseClasses
{
    public abstract class ConfigurationBase : IConfigurationBase
    {
        protected ConfigurationBase()
        {
            appSettings = ConfigurationManager.AppSettings;
            connectionStrings = ConfigurationManager.ConnectionStrings;
            keys = AppSettings.AllKeys.ToList();
            // The pass phrase comes from the runtime subclass's type GUID, not
            // ConfigurationBase's, so each concrete reader supplies its own.
            var passPhrase = GetType().GUID.ToString();
            cryptoLib = new Lazy<ICryptography>(() => new UniverseCryptography(passPhrase),
                LazyThreadSafetyMode.ExecutionAndPublication);
        }

        private const string GlobalPrefix = "dq";
        private readonly NameValueCollection appSettings;
        private readonly ConnectionStringSettingsCollection connectionStrings;
        private readonly Lazy<ICryptography> cryptoLib;
        private readonly List<string> keys;


        protected NameValueCollection AppSettings { get { return appSettings; } }
        protected ConnectionStringSettingsCollection ConnectionStrings { get { return connectionStrings; } }
        protected List<string> Keys { get { return keys; } }

        public string GetConfigValue(string appSettingName, bool encrypted = false, bool errorIfMissing = true)
        {
            if (appSettingName == null)
                throw new ArgumentNullException("appSettingName");

            var key = GlobalPrefix + appSettingName;
            // The check is a case-sensitive List.Contains on the key list captured at
            // construction. With errorIfMissing false, a request for "LoggingEnabled" with no
            // "dqLoggingEnabled" key makes the indexer yield null, and that null is what comes
            // back.
            if (errorIfMissing && !Keys.Contains(key))
                throw new Exception("Missing configuration key");

            return encrypted ? cryptoLib.Value.Decrypt(AppSettings[key]) : AppSettings[key];
        }
    }
}
